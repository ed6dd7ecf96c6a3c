/*
 * Shows the tap-start prompt and the app version: the prompt is hidden in Awake and turned on in
 * Start, with the version text filled from the app settings.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Events;

namespace PelroRex.Title
{
  /// <summary>
  /// タップスタート画面
  /// </summary>
  public class View2 : MonoBehaviour
  {
    [SerializeField]
    private GameEventHandler handler;

    [SerializeField]
    private Text verText;
    [SerializeField]
    private GameObject tapstart;

    private void Awake()
    {
      tapstart.SetActive(false);
    }

    void Start()
    {
      tapstart.SetActive(true);
      verText.text = "Version." + Lib.ManagerObject.instance.app.version;
    }

    void Update()
    {

    }
  }
}
