/*
 * Holds one render queue number and writes it to the materials of this object's renderer and all
 * child renderers. The value is serialized but hidden from the inspector. While playing, a zero
 * value is replaced on first read by the queue of this renderer's material, else the first child
 * renderer's, else 2000. Awake pushes the value once, and every set while playing pushes it again.
 */
using UnityEngine;

public class RenderQueueController : MonoBehaviour {

  [HideInInspector]
  [SerializeField]
  private int renderQueue;
  public int RenderQueue {
    get {
      if ( Application.isPlaying ) {
        if ( renderQueue == 0 ) { // If not set use component's material's renderQueue
          renderQueue = DefaultRenderQueue();
        }
      }
      return renderQueue;
    } set {
      renderQueue = value;
      if ( Application.isPlaying )
        UpdateMaterialRenderQueue();
    }
  }


  private void UpdateMaterialRenderQueue() {
    UpdateRendererRenderQueue();
    // GetComponentsInChildren also returns this object's own renderer, so that renderer is set
    // twice with the same value.
    UpdateChildRenderersRenderQueue();
  }

  private int DefaultRenderQueue() {
    if ( renderer != null ) {
      return renderer.material.renderQueue;

    } else {
      Renderer r = GetComponentInChildren<Renderer>();
      if ( r != null )
        return r.material.renderQueue;
        
    }

    return 2000;
  }

  private void UpdateRendererRenderQueue() {
    if ( renderer == null )
      return;

    renderer.material.renderQueue = RenderQueue;
  }

  private void UpdateChildRenderersRenderQueue() {
    Renderer[] renderers = GetComponentsInChildren<Renderer>();
    if ( renderers == null )
      return;

    foreach ( Renderer r in renderers )
      r.material.renderQueue = RenderQueue;
  }


  public void Awake() {
    UpdateMaterialRenderQueue();
  }
}
