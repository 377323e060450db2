using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    //alpha to be the color for the fade
    public static Color color = new Color(0, 0, 0, 0);

    //texture used for the fade
    public static Texture2D fadeOutTexture;

    //variable to change the fade spped
    float alpha;
    float target;
    float fadeSpeed = 0.3f;
    int drawDepth = -1000;

    //direction of the fade ingoing or out
    float fadeDir = -1.0f;

    /// <summary>
    /// Set the texture for the fade
    /// </summary>
    void Awake()
    {
        SetTexture();
    }

    /// <summary>
    /// Used to update and draw the fade.
    /// </summary>
    void OnGUI()
    {
        //fade speed
        if (alpha != target)
        {
            alpha += fadeDir * fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
        }
        //new alpha
        color.a = alpha;
        //apply the texture reescaled
        GUI.color = color;
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
    }

    /// <summary>
    /// Start fade -  var alpha =1
    ///                 var target =0           direction : fade in
    ///                 var fadeDir = -1
    /// </summary>
    public void FadeIn()
    {
        alpha = 1;
        target = 0;
        fadeDir = -1;
    }
    /// <summary>
    ///  start fade -  var alpha =0
    ///                var target =1           direction : fade out
    ///                var fadeDir = 1
    /// </summary>
    public void FadeOut()
    {
        alpha = 0;
        target = 1;
        fadeDir = 1;
    }
    /// <summary>
    /// Load the texture used for the fade
    /// </summary>
    public void SetTexture()
    {
        fadeOutTexture = (Texture2D)Resources.Load("UI/fade", typeof(Texture2D));
    }

    public static void DrawAlpha(Rect rect,float a=-1)
    {
        if(a == -1)
        {
            a = 0.5f;
        }
        color.a = a;
        Color gColor = GUI.color;
        GUI.color = color;
        GUI.DrawTexture(rect, fadeOutTexture);
        GUI.color = gColor;
    }
}
