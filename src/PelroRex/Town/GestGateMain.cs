/*
 * Handles the guest gate screen's buttons. No asks the GateView to change the character, Yes sends
 * the view's current character in a SaveRandomChara call and moves to Town when it reports back,
 * and Back returns to Home. Each button plays sound effect 11 first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;

namespace PelroRex.Town
{
  /// <summary>
  /// ゲストゲート画面
  /// </summary>
  public class GestGateMain : MonoBehaviour, IReceiver
  {

    [SerializeField]
    private GateView mview;

    private void Awake()
    {
    }
    // データ受信
    /// <summary>
    /// データ受信
    /// </summary>
    /// <param name="parameter">パラメータ</param>
    public void receive(params object[] parameter)
    {
    }

    private void Start()
    {
    }

    /// <summary>
    /// いいえ：キャラ変更
    /// </summary>
    public void clickNo()
    {
      ManagerObject.instance.sound.playSe(11);
      mview.changeChara();
    }

    /// <summary>
    /// はい：キャラ保存
    /// </summary>
    public void clickYes()
    {
      ManagerObject.instance.sound.playSe(11);
      // The character saved is whichever one the view currently shows after any number of No
      // presses.
      TamaChara chara = mview.getChara();
      GameCall call = new GameCall("SaveRandomChara", chara);
      call.AddListener(msavechara);
      ManagerObject.instance.connect.send(call);
    }

    /// <summary>
    /// 保存完了
    /// </summary>
    /// <param name="success">成功</param>
    /// <param name="data">データ</param>
    private void msavechara(bool success,object data) {
      // The scene changes to Town whether or not the save reported success.
      ManagerObject.instance.view.change("Town");
    }

    /// <summary>
    /// もどる
    /// </summary>
    public void clickBack()
    {
      ManagerObject.instance.sound.playSe(11);
      ManagerObject.instance.view.change("Home");
    }

  }
}
