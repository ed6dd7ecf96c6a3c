/*
 * Runs typed debug commands. OnExec splits the input field on single spaces and starts the mexec
 * coroutine, which switches on the first token and writes what it did into the log text. Commands
 * play or stop sounds, clear PlayerPrefs, replace the player's characters or pet, set the app
 * debug code, send test game calls, or build a parameter set and run it through the IApiExecutable
 * component on the webapi object. A command that finishes without an exception ends the log with
 * "command complete."; game call results arrive later through mcallend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;
using PelroRex.Lib.Net;

namespace PelroRex.Title
{
  /// <summary>
  /// デバッグパネル２ コマンド実行
  /// </summary>
  public class DebugPanel2 : DebugPanel
  {
    /// <summary>
    /// ログテキスト
    /// </summary>
    public Text logt;

    /// <summary>
    /// コマンド入力
    /// </summary>
    public InputField inputf;

    /// <summary>
    /// WebAPI実行オブジェクト
    /// </summary>
    public GameObject webapi;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void init()
    {
      inputf.text = string.Empty;
      logt.text = "no log";
    }

    /// <summary>
    /// コマンド実行
    /// </summary>
    public void OnExec()
    {
      string ins = inputf.text;
      // Tokens are split on each single space, so two spaces in a row give an empty token and
      // shift the later arguments.
      string[] bls = ins.Split(' ');
      StartCoroutine(mexec(bls));
    }

    /// <summary>
    /// ログ取得
    /// </summary>
    /// <returns>ログ</returns>
    public override string getLog()
    {
      return logt.text;
    }

    /// <summary>
    /// コマンド実行処理
    /// </summary>
    /// <param name="bls">コマンド引数</param>
    /// <returns>コルーチン</returns>
    private IEnumerator mexec(string[] bls)
    {
      // Each case reads the token positions it needs without checking the count, except set chara.
      // A missing token throws inside the coroutine, and the closing line is not written.
      switch (bls[0])
        {
          case "splay":
            logt.text = "sound play ";
            // The form is "splay -s|-j|-b n", and only the first comma field of the third token is
            // used. For example, "splay -b 2" calls playBgm with 2 and true.
            string[] pms = bls[2].Split(',');
            if (bls[1] == "-s")
            {
              logt.text += "se " + pms[0];
              ManagerObject.instance.sound.playSe(int.Parse(pms[0]));
            }
            else if (bls[1] == "-j")
            {
              logt.text += "jingle " + pms[0];
              ManagerObject.instance.sound.playJingle(int.Parse(pms[0]));
            }
            else if (bls[1] == "-b")
            {
              logt.text += "bgm " + pms[0];
              ManagerObject.instance.sound.playBgm(int.Parse(pms[0]), true);
            }
            break;

          case "sstop":
            logt.text = "soud stop bgm ";
            ManagerObject.instance.sound.stopBgm();
            break;

          case "clear":
            logt.text = "clear ";
            // Only "-p" does anything: it deletes every PlayerPrefs key and saves the change.
            if (bls[1] == "-p")
            {
              logt.text += "playerPrefs";
              PlayerPrefs.DeleteAll();
              PlayerPrefs.Save();
            }
            break;

          case "set":
            logt.text = "set " + bls[1];
            if (bls[1] == "chara")
            {
              // Expects "set chara slot f0,...,f8": four tokens and nine comma fields.
              if (bls.Length != 4)
              {
                logt.text += "\ncommand failed";
                break;
              }
              logt.text += " " + bls[2];
              string[] pms1 = bls[3].Split(',');
              if (pms1.Length != 9)
              {
                logt.text += "\nparameter failed";
                break;
              }
              // Fields map as: 0 is sex, 1 is both the id and the first part, 2-4 are the
              // remaining parts, 5-7 are palettes and 8 is the accessory. The name is a fixed
              // string.
              CharaJson chara = new CharaJson();
              chara.sex = int.Parse(pms1[0]);
              chara.name = "たまごっち";
              chara.id = int.Parse(pms1[1]);
              chara.parts = new List<int> { int.Parse(pms1[1]), int.Parse(pms1[2]), int.Parse(pms1[3]), int.Parse(pms1[4]) };
              chara.palettes = new List<int> { int.Parse(pms1[5]), int.Parse(pms1[6]), int.Parse(pms1[7]) };
              chara.accesory = int.Parse(pms1[8]);
              // Slots other than "1" or "2" build the data but change nothing.
              if (bls[2] == "1")
              {
                ManagerObject.instance.player.chara1 = new TamaChara(chara.id);
                ManagerObject.instance.player.chara1.init(chara);
              }
              else if (bls[2] == "2")
              {
                ManagerObject.instance.player.chara2 = new TamaChara(chara.id);
                ManagerObject.instance.player.chara2.init(chara);
              }
            }
            else if (bls[1] == "pet")
            {
              // The pet form is "set pet a,b,c": a is both the id and the first part, b is the
              // second part and c is the palette.
              string[] pms1 = bls[2].Split(',');
              PetJson petjson;
              petjson = new PetJson();
              petjson.id = int.Parse(pms1[0]);
              petjson.parts = new List<int> { int.Parse(pms1[0]), int.Parse(pms1[1]) };
              petjson.palettes = new List<int> { int.Parse(pms1[2]) };
              ManagerObject.instance.player.pet = new TamaPet(petjson.id);
              ManagerObject.instance.player.pet.init(petjson);
            }
            break;

          case "dcset":
            logt.text = "debug code set "+bls[1];
            // A non-numeric value makes int.Parse throw, leaving the old debug code.
            ManagerObject.instance.app.debugCode = int.Parse(bls[1]);
            break;

          case "call":
            logt.text = "game call " + bls[1];
            GameCall call = null;
            switch (bls[1])
            {
              case "kekkon":
                // Builds a fixed second user whose visit data comes from a text asset in
                // Resources, then sends BLEKekkon with the current player; mcallend logs the
                // result.
                TextAsset bin1 = Resources.Load("visit_hutago1") as TextAsset;
                User user1 = ManagerObject.instance.player;
                TestUser user2 = new TestUser(1, UserKind.ANOTHER, UserType.MIX2, 1, 17, 17, 0, 1);
                user2.chara1.sex = 1;
                user2.chara1.parts = new List<int> { 16, 17, 24, 24 };
                user2.chara1.colors = new List<int> { 5, 4, 4 };
                user2.binVisit = bin1.bytes;
                call = new GameCall("BLEKekkon", 0, user1, 0, user2, 0);
                call.AddListener(mcallend);
                ManagerObject.instance.connect.send(call);
                break;
              case "rresult":
                // Eight fixed members: the current player and seven NPC test users. The first four
                // pass 0 and the last four pass 1 as the third PartyMember argument.
                List<PartyMember> members = new List<PartyMember> { 
                  new PartyMember( ManagerObject.instance.player, 0, 0, true, "0"),
                  new PartyMember( new TestUser(2, UserKind.NPC, UserType.MIX2, 0, 17, 0, 0, 1), 0, 0, false,"0"),
                  new PartyMember( new TestUser(3, UserKind.NPC, UserType.MIX2, 0, 20, 0, 0, 1), 0, 0, false,"0"),
                  new PartyMember( new TestUser(4, UserKind.NPC, UserType.MIX2, 0, 24, 0, 0, 1), 0, 0, false,"0"),
                  new PartyMember( new TestUser(5, UserKind.NPC, UserType.MIX2, 1, 18, 0, 0, 1), 0, 1, true, "0"),
                  new PartyMember( new TestUser(6, UserKind.NPC, UserType.MIX2, 1, 19, 0, 0, 1), 0, 1, false, "0"),
                  new PartyMember( new TestUser(7, UserKind.NPC, UserType.MIX2, 1, 22, 0, 0, 1), 0, 1, false, "0"),
                  new PartyMember( new TestUser(8, UserKind.NPC, UserType.MIX2, 1, 23, 0, 0, 1), 0, 1, false, "0")
                };
                // Two answer records referencing indexes 4 and 5 with uids 5 and 6, both with
                // result 1, sent together with the members in GetRoomResult.
                AskData[] temp = new AskData[2];
                temp[0].askIndex = 4;
                temp[0].askUid = 5;
                temp[0].result = 1;
                temp[1].askIndex = 5;
                temp[1].askUid = 6;
                temp[1].result = 1;
                call = new GameCall("GetRoomResult", 1, temp, members);
                call.AddListener(mcallend);
                ManagerObject.instance.connect.send(call);
                break;
            }
            break;

          case "api":
            logt.text = "exec api c"+bls[1];
            // c comes from the second token, and u and z come from the app's user id and login
            // code. Other fields depend on the command number.
            SendParam param;
            param = new SendParam();
            switch (bls[1])
            {
              case "15": // 機種情報連携処置通信
                // The form is "api 15 g,f": two comma fields parsed as ints.
                pms = bls[2].Split(',');
                param.c = int.Parse(bls[1]);
                param.u = ManagerObject.instance.app.userId;
                param.z = ManagerObject.instance.app.loginCode;
                param.g = int.Parse(pms[0]);
                param.f = int.Parse(pms[1]);
                break;

              case "16": // ニックネーム確認入力
              case "18":
              case "46":
                param.c = int.Parse(bls[1]);
                param.u = ManagerObject.instance.app.userId;
                param.z = ManagerObject.instance.app.loginCode;
                break;

              case "17": // ニックネーム登録処理
                param.c = int.Parse(bls[1]);
                param.u = ManagerObject.instance.app.userId;
                param.z = ManagerObject.instance.app.loginCode;
                param.d = bls[2];
                break;

              case "36": // パスワード入力
                // "-d" substitutes a built-in fixed string, and the log is overwritten with the
                // password in use.
                string pass = (bls[2] == "-d") ? "ほラゆＮユ７あめるネめやＪＪうら" : bls[2];
                logt.text = "pass = " + pass;
                param.c = int.Parse(bls[1]);
                param.u = ManagerObject.instance.app.userId;
                param.z = ManagerObject.instance.app.loginCode;
                param.w = pass;
                param.p = 0;
                break;

              case "48": // SNS登録通信
                pms = bls[2].Split(',');
                param.c = int.Parse(bls[1]);
                param.u = ManagerObject.instance.app.userId;
                param.z = ManagerObject.instance.app.loginCode;
                param.m = pms[0];
                break;

              default:
                // Unknown command numbers set c to -1, which the check below treats as failure
                // without calling the API.
                param.c = -1;
                break;
            }
            if (param.c > 0)
            {
              // The callback appends the returned flag and response text after a success line.
              yield return webapi.GetComponent<IApiExecutable>()
                .exec( param, (ret, res) =>
                {
                  logt.text += "\nsuccess:"+ret+"\n"+res;
                });
            }
            else
            {
              logt.text += "\nfailed:";
            }
            break;

          default:
            break;
        }
      logt.text += "\ncommand complete.";
      yield break;
    }

    // コールする時の終了処理
    private void mcallend(bool ret, object data)
    {
      // Runs whenever a sent GameCall reports back, appending its data to the log after any lines
      // already written.
      logt.text += "\ncall end:" + data;
    }
  }
}
