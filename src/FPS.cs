/*
 * Shows a smoothed frames-per-second readout as a yellow label at the screen's top-left. Update
 * blends each frame time into delta_time_ with weight 0.1, and OnGUI draws its reciprocal.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    float delta_time_;
    bool show_debug_ui_;

    // Use this for initialization
    void Awake()
    {
        show_debug_ui_ = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (show_debug_ui_)
        {
            delta_time_ += (Time.deltaTime - delta_time_) * 0.1f;
        }
    }

    void OnGUI()
    {
        if (show_debug_ui_)
        {
            // Label height is 2% of screen height, using integer division: 1080 gives 21.
            int h = Screen.height * 2 / 100;
            Rect rect = new Rect(0, 0, Screen.width / 2.5f, h);
            GUIStyle st = new GUIStyle();
            st.alignment = TextAnchor.UpperLeft;
            st.fontSize = h;
            st.normal.textColor = Color.yellow;

            float fps = 1.0f / delta_time_;
            string text = string.Format("{0:0.}fps", fps);

            GUI.Box(rect, string.Empty);
            GUI.Label(rect, text, st);
        }
    }
}
