using DG.Tweening;
using UnityEngine;

/// <summary>
/// Start and Update are empty; the component adds no behaviour.
/// </summary>
public class BPTweeter : MonoBehaviour
{
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
