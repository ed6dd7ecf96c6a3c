/*
 * Builds a read-only text snapshot of the app's version and codes, followed by the player, both
 * characters and the pet. Each section is closed by a dashed line, and getLog returns that text.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.Model;

namespace PelroRex.Title
{
  /// <summary>
  /// Debug-Panel 3	状態変数
  /// </summary>
  public class DebugPanel3 : DebugPanel
  {
    private const string line = "-----\n";

    /// <summary>
    /// テキスト
    /// </summary>
    public Text configtext;

    /// <summary>
    /// データをすべててきすとする
    /// </summary>
    public override void init()
    {
      string logtext;
      logtext = "app:" + ManagerObject.instance.app.version + "\n";
      logtext += "appcode="+ ManagerObject.instance.app.keycode;
      logtext += ",logincode=" + ManagerObject.instance.app.loginCode;
      logtext += ",customerNo=" + ManagerObject.instance.app.customerNo;
      logtext += ",platform=Android";
      logtext += "\n";
      Player ply = ManagerObject.instance.player;
      TamaChara chara1 = null;
      TamaChara chara2 = null;
      TamaPet pet = null;
      // The characters and pet are read only through a non-null player, so all three stay null
      // otherwise.
      if (ply != null)
      {
        chara1 = ply.chara1;
        chara2 = ply.chara2;
        pet = ply.pet;
      }

      // Concatenating a null object gives an empty string, so a missing item shows just its label.
      // createLog detail is added only when the item exists.
      string logpl = "player:" + ply +"\n";
      string logch1 = "chara1:" + chara1 + "\n";
      string logch2 = "chara2:" + chara2 + "\n";
      string logpet = "pet:" + pet + "\n";
      if (ply != null)
      {
        logpl += ply.createLog();
      }
      if (chara1 != null)
      {
        logch1 += chara1.createLog();
      }
      if (chara2 != null)
      {
        logch2 += chara2.createLog();
      }
      if (pet != null)
      {
        logpet += pet.createLog();
      }
      configtext.text = logtext + line + logpl + line + logch1 + line + logch2 + line + logpet + line;
    }

    public override string getLog()
    {
      return configtext.text;
    }
  }
}
