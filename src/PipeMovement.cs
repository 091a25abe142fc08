/*
 * Animates the player through warp pipes and swaps the map on arrival. MoveIntoPipe disables the
 * Player component, drops its sprite to sorting order 1 and turns off the pipe's player collision.
 * It then slides the hero one body width sideways or one body height down, sets idle and toggles
 * between main and bonus map. MoveOutPipe places the hero at the pipe, slides it out, and only
 * there is the Player re-enabled and sorting order 4 restored. inMainMap records which map is
 * loaded, so each entry flips it once.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class PipeMovement : MonoBehaviour {
    private Player player;
    private Transform myTransform;
    private MapManager mapManager;
    private bool inMainMap = true;
    public float movePipeSpeed = 1f;

    void Start(){
        player = GetComponent<Player>();
        mapManager = FindObjectOfType<MapManager>();
        myTransform = transform;
    }

    /// <summary>
    /// Duration is the absolute distance over movePipeSpeed: a distance of -1.5 at speed 1 takes
    /// 1.5 s. The callback runs as the next step of the sequence, after the move ends.
    /// </summary>
    void MoveHoriziontal(float distance, Action callback){
        DOTween.Sequence()
            .Append(myTransform.DOMoveX(myTransform.position.x + distance, 
                (distance < 0 ? -distance : distance)/movePipeSpeed,false))
                .AppendCallback(() =>{
                    callback.Invoke();
                });
    }

    void MoveVertical(float distance, Action callback){
        DOTween.Sequence()
            .Append(myTransform.DOMoveY(myTransform.position.y + distance,
                (distance < 0 ? -distance : distance)/movePipeSpeed,false))
                .AppendCallback(() =>{
                    callback.Invoke();
                });
    }

    public void SetupMap(){
        // Starting in the main map, the first call builds the bonus map, the next the main map
        // again, and so on.
        if(inMainMap){
            mapManager.SetupBonusMap();
        }else{
            mapManager.SetupMainMap();
        }
        inMainMap = !inMainMap;
    }

    public void MoveIntoPipe(EntryPipe entryPipe){
        player.enabled = false;
        player.GetComponent<tk2dSprite>().SortingOrder = 1;
        entryPipe.DisableCollidePlayer();
        if(entryPipe.entry == IEntry.Horiziontal){
            MoveHoriziontal(player.Scaler.CurrentWidth, () => {
                player.SetIdle();
                entryPipe.ReenableCollidePlayer();
                SetupMap();
            });
        }else{
            // For vertical pipes the hero's x is snapped to the pipe's x before sinking by its
            // current height, so it goes straight down the pipe's centre.
            Vector3 position = GameManager.Instance.PlayerTrans.position;
            position.x = entryPipe.transform.position.x;
            player.transform.position = position;
            MoveVertical(-player.Scaler.CurrentHeigh, () => {
                entryPipe.ReenableCollidePlayer();
                player.SetIdle();
                SetupMap();
            });
        }
    }

    public void MoveOutPipe(EntryPipe entryPipe, bool up){
        GameManager.Instance.PlayerTrans.position = entryPipe.transform.position;
        player.enabled = false;
        player.GetComponent<tk2dSprite>().SortingOrder = 1;
        entryPipe.DisableCollidePlayer();
        if(entryPipe.entry == IEntry.Horiziontal){
            // Horizontal exits always move left, by half the pipe width.
            MoveHoriziontal(-entryPipe.Width/2, () => {
                entryPipe.ReenableCollidePlayer();
                player.SetIdle();
                player.enabled = true;
                player.GetComponent<tk2dSprite>().SortingOrder = 4;
            });
        }else{
            // The exit distance is 0.52 of the pipe height plus half the hero's height. A pipe
            // height of 2 and a hero height of 1 give 1.54 units, upward when up is true and
            // downward otherwise.
            MoveVertical(up ? entryPipe.Heigh*0.52f + player.Scaler.CurrentHeigh*0.5f : -(entryPipe.Heigh*0.52f + player.Scaler.CurrentHeigh*0.5f), () => {
                player.SetIdle();
                player.enabled = true;
                player.GetComponent<tk2dSprite>().SortingOrder = 4;
                entryPipe.ReenableCollidePlayer();
            });
        }
    }
}
