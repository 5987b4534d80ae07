using UnityEngine;

// IMPORTANT: if changing, make sure to update the defaults in QualitySettings for standalone platforms and Web platform
[ExecuteInEditMode]
public class QualitySettingsController : MonoBehaviour {

  // Unity limits these values to (0,500)
  public enum Quality {
    Lowest      = 100,
    Poor        = 190,
    Low         = 200,
    Medium      = 210,
    High        = 300,
    Highest     = 500
  }

  public static QualitySettingsController DefaultController;

  public bool AutoChoseQualityOnStart = true;
  public Quality CurrentQuality = Quality.Highest;

  private Quality currentQuality = Quality.Highest;

  void Awake() {
    // Auto detect
    if ( AutoChoseQualityOnStart )
      AutoDetectQuality();

    ApplyAndSetQuality( CurrentQuality );

    DefaultController = this;
  }



  void Start() {
  }











  void AutoDetectQuality() {
    #if UNITY_ANDROID
    Debug.Log ( "Quality set to 'Low' (current default for all Android)" );
    CurrentQuality = Quality.Low;
    #else
    // log current hardware data to console
    string hardware = SystemInfo.graphicsDeviceVendor + " | " +
      SystemInfo.graphicsDeviceName + " | " +
      SystemInfo.graphicsDeviceVersion + " | " +
      SystemInfo.graphicsMemorySize + " | " +
      SystemInfo.operatingSystem;
    
    Debug.Log ( "Graphics card: " + hardware );
    #endif
  }

  void ApplyAndSetQuality( Quality newQuality ) {
    currentQuality = newQuality;

    Shader.globalMaximumLOD = (int)currentQuality; // Change the quality. It will also be applied to all shaders accordingly.
  }
}
