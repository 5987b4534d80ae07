/*
 * Counts frames and, once more than updateInterval seconds of real time have passed, shows
 * milliseconds per frame and frames per second in a GUIText it creates on the first refresh, then
 * restarts the count.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour {
	
	GUIText gui;
	float updateInterval = 1.0f;
	float lastInterval;
	int frames = 0;
	
	void Start () {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	void Update () {
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if( timeNow > lastInterval + updateInterval ) {
			if( null == gui ) {
				GameObject go = new GameObject("FPS Display");
				go.AddComponent(typeof(GUIText));
				go.guiText.material.color = Color.black;
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = Vector3.zero;
				gui = go.guiText;
				gui.pixelOffset = new Vector2(4,16);
			}
			
			// For example, 90 frames over 1.5 s gives 60.00FPS and 16.7ms.
			float fps = frames / (timeNow - lastInterval);
			float ms = 1000.0f / Mathf.Max(fps, 0.00001f);
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( ms.ToString("f1") ).Append("ms ").Append(fps.ToString("f2")).Append("FPS");
			
			gui.text = sb.ToString();
			sb = null;
			
			frames = 0;
			lastInterval = timeNow;
		}
	}
	
	/// <summary>
	/// The display object is hidden and not saved with the scene, so it is removed here.
	/// </summary>
	void OnDisable() {
		if( null != gui ) {
			DestroyImmediate(gui.gameObject);
		}
	}
}
