/*
 * Draws a full-screen black texture whose alpha follows a countdown timer, giving a timed fade
 * over the scene. The static FadeIn and FadeOut create a throwaway "[Fade]" object, attach this
 * component and start a two-second fade that destroys itself when done. The instance overloads set
 * the duration, the callback and whether the object destroys itself.
 */
using UnityEngine;

public class FadeEffect : MonoBehaviour
{
    public Texture2D blackScreen;
    private Color color = Color.black;
    private float fadeTime;
    private bool fadeIn;
    private float timer;
    private System.Action OnFinishCallback;
    private bool destroyOnFinish = true;
    private bool startState;

    void Awake() {
        blackScreen = Resources.Load < Texture2D >("ColorBox_Black");
    }

    public static void FadeIn() {
        GameObject go = new GameObject("[Fade]");
        FadeEffect fadeEffect = go.AddComponent < FadeEffect >();
        fadeEffect.FadeIn(2, null, true);
    }

    public static void FadeOut() {
        GameObject go = new GameObject("[Fade]");
        FadeEffect fadeEffect = go.AddComponent < FadeEffect >();
        fadeEffect.FadeOut(2, null, true);
    }

    public void FadeIn(int fadeTime, System.Action callback, bool destroyOnFinish) {
        OnFinishCallback = callback;
        this.destroyOnFinish = destroyOnFinish;
        this.fadeTime = fadeTime;
        timer = fadeTime;
        fadeIn = true;
    }

    public void FadeOut(int fadeTime, System.Action callback, bool destroyOnFinish) {
        OnFinishCallback = callback;
        this.destroyOnFinish = destroyOnFinish;
        this.fadeTime = fadeTime;
        timer = fadeTime;
        fadeIn = false;
    }

    protected void OnGUI() {
        // Fade in takes alpha from 1 down to 0 as the timer falls, and fade out takes it from 0 up
        // to 1; with fadeTime 2 and timer 0.5, a fade in draws at alpha 0.25.
        if(fadeIn) color.a = timer / fadeTime;
        else color.a = 1 - timer / fadeTime;
        GUI.color = color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackScreen);
    }

    protected void Update() {
        timer -= Time.deltaTime;
        if(timer <= 0){
            timer = 0;
            if (OnFinishCallback != null) OnFinishCallback();
            if(destroyOnFinish) Destroy(gameObject);
        }
    }
}
