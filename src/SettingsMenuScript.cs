/*
 * Shows and toggles the music setting stored under the PlayerPrefs key "musicOn", where 0 means
 * music on and 1 means muted. A missing key reads as 0 and so counts as on. Rate calls a Rate
 * method on the Android activity and records "rated" as 1, and does nothing in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuScript : MonoBehaviour {

  public Sprite musicOnSprite, musicOffSprite;

  public Image musicImage;

  void Start() {
    if(PlayerPrefs.GetInt("musicOn") == 0) {
      musicImage.sprite = musicOnSprite;
    } else {
      musicImage.sprite = musicOffSprite;
    }
  }

  /// <summary>
  /// Flips the stored value and keeps the icon in step. Turning music back on also restarts the
  /// main menu music.
  /// </summary>
  public void MusicToggle() {
    if(PlayerPrefs.GetInt("musicOn") == 0) {
      PlayerPrefs.SetInt("musicOn", 1);
      AudioManager.Instance.MuteAudio();
      musicImage.sprite = musicOffSprite;
    } else {
      PlayerPrefs.SetInt("musicOn", 0);
      AudioManager.Instance.EnableAudio();
      musicImage.sprite = musicOnSprite;
      AudioManager.Instance.PlayMainMenuMusic();
    }
  }
  
  public void Rate() {
    if(!Application.isEditor) {
      using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
        using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity")) {
          androidJavaObject.Call("Rate", "");
          PlayerPrefs.SetInt("rated", 1);
        }
      }
    }
  }
}
