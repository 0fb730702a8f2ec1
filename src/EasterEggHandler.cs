/*
 * Keeps a static count of enabled easter-egg objects. On the first click only, it emits 60
 * particles, plays a color animation and adds 10 to the beat combo when the combo is above 1.
 */
using UnityEngine;
using PGMusic;

public class EasterEggHandler : MonoBehaviour {
  [SerializeField]
  ParticleSystem emitter;
  [SerializeField]
  SpriteColorAnimation colorAnimation;
  [SerializeField]
  GameObject ParentObject;

  public static int EasterCount { get; set; }

  void OnEnable(){
    EasterCount++;
  }

  void OnDisable(){
    EasterCount--;
  }

  bool isOpen = false;
  void OnMouseDown () {
    if (!isOpen) {
      isOpen = true;
      emitter.Emit(60);
      colorAnimation.Play();

      if (TapWithBeat.instance.Combo > 1){
        TapWithBeat.instance.Combo += 10;
      }
    }
  }

  public void DestoryThis(){
    Destroy(ParentObject);
  }
}
