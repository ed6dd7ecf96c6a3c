/*
 * Drives a matchmaking scene with four men and four women, each step started from a DOTween
 * callback. Start fills the character, animator and position arrays and rolls each character's
 * secret choice, then gamestart runs the self-introductions one character at a time. After the
 * appeal phases, which Update ends on a 10-second timer, kokuhaku lets the highest-index man
 * without a turn confess to his chosen woman and queues rivals who chose her too as cut-ins. kekka
 * then decides the outcome by whether she chose him back; success runs seikou, and both outcomes
 * call kokuhaku again, until every man is flagged and evendscript.sippai ends the scene. Counters
 * such as kokuhakucount, cutincount and lopcount carry state between these callbacks, so the
 * methods rely on running in this order.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using PelroRex.MachiCon;

public class Macicon_controller : MonoBehaviour
{
  //---各章の変数（せりふ、カットインのテキスト、イベントの画像を呼ぶ変数）---
  public GameObject soudan_obj;
  public GameObject carten_obj;
  public GameObject phase_obj;
  public GameObject kokuhaku_obj;
  public GameObject title_obj;
  public GameObject cutin_obj;
  public GameObject evend_obj;
  public GameObject jikkyou_obj;

  public Curtain cartenscript;
  public Phase phasescript;
  public Soudan soudanscript;
  public Kokuhaku kokuhakuscript;
  public Title titlescript;
  public Cutin cutinscript;
  public Kokuhaku_Ok koku_okscript;
  public Evend evendscript;

  //---テーブルののゲームオブジェクト配列
  [SerializeField]
  public GameObject table1;
  [SerializeField]
  public GameObject table2;
  [SerializeField]
  public GameObject table3;
  [SerializeField]
  public GameObject table4;
  /// <summary>
  /// Filled from table1–table4 in Start, so tableset can only run after Start has assigned them.
  /// </summary>
  public GameObject[] tables = new GameObject[4];

  //---参加者のゲームオブジェクト配列
  [SerializeField]
  public GameObject ch1_m;
  [SerializeField]
  public GameObject ch2_m;
  [SerializeField]
  public GameObject ch3_m;
  [SerializeField]
  public GameObject ch4_m;
  [SerializeField]
  public GameObject ch1_w;
  [SerializeField]
  public GameObject ch2_w;
  [SerializeField]
  public GameObject ch3_w;
  [SerializeField]
  public GameObject ch4_w;
  /// <summary>
  /// Index 0–3 here matches the index of every per-man array (ch_manim, ch_m_pos, target_n_m,
  /// kokuflag and the rest); ch_w does the same for women.
  /// </summary>
  public GameObject[] ch_m = new GameObject[4];
  public GameObject[] ch_w = new GameObject[4];

  //---アニメーターのオブジェクト配列
  public Animator[] ch_manim = new Animator[4];
  public Animator[] ch_wanim = new Animator[4];

  //---それぞれの参加者の座標配列---
  Vector3[] ch_m_pos = new Vector3[4];
  Vector3[] ch_w_pos = new Vector3[4];
  Vector3[] ch_m_kpos = new Vector3[4];
  Vector3[] ch_w_kpos = new Vector3[4];
  Vector3[] ch_m_endpos = new Vector3[4];
  Vector3[] ch_w_endpos = new Vector3[4];

  //---自己紹介の名前・ジョブオブジェクト
  public GameObject f_name;
  public GameObject f_hart;
  public GameObject f_cake;
  /// <summary>
  /// Self-introduction cursor starting at 0: values 0–3 select ch_m, 4–7 select ch_w[value - 4],
  /// and 8 ends the introductions.
  /// </summary>
  int jkcount;

/************************************************************/

//--- 変数の初期化　---
  bool appealflag = false;
  float timeElapsed;//経過時間
  float timeOut = 10f;//タイムアウト値
  int phasecount = 0;//どのフェーズかをカウントする変数
  /// <summary>
  /// target_n_m[i] is the woman index man i chose and target_n_w[i] the man index woman i chose,
  /// each rolled 0–3 in Start; several men may pick the same woman.
  /// </summary>
  int[] target_n_m = new int[4];//指定された者がどちらかのフェールで決める
  int[] target_n_w = new int[4];//どちらかのフェールで決める
  /// <summary>
  /// True once a man has confessed or has been used up as a cut-in rival in another man's
  /// confession.
  /// </summary>
  bool[] kokuflag = new bool[4];//告白済みかどうか
  /// <summary>
  /// Index into cutinnum of the next cut-in to play; cutinend advances it.
  /// </summary>
  int lopcount;
  /// <summary>
  /// Set by seikou for both members of a formed couple; kokuhakupos and chendmove leave such
  /// characters where they are.
  /// </summary>
  bool[] kokuseikou_m = new bool[4];//告白成功の際に決める
  bool[] kokuseikou_w = new bool[4];//告白成功の際に決める
  Vector3 playerpos;//プレイヤーの座標を一時的に格納する
  int kokuhakucount = 3;//告白時、誰の番かを決める
  int matta_n;//カットイン時誰からの割り込みかを決める
  /// <summary>
  /// Subtracted from every position's y in Start, e.g. ch_m_pos[0].y = -41 - 10 = -51.
  /// </summary>
  float posch = 10f;//参加者が並ぶポジションをマイナス分する
  int kokuhakuseikou;//告白成功の時に決める
  int[] cutinnum = new int[4];//カットインを行う時に決める
  /// <summary>
  /// Number of entries written to cutinnum; cutinstart keeps playing cut-ins while it exceeds
  /// lopcount.
  /// </summary>
  int cutincount;//カットインを行う時にカウントする
//---変数の初期化終わり---

//---スタート---
  void Start()
  {
    //---各章のスクリプトを呼び出す---
    soudanscript = soudan_obj.GetComponent<Soudan>();
    cartenscript = carten_obj.GetComponent<Curtain>();
    phasescript = phase_obj.GetComponent<Phase>();
    kokuhakuscript = kokuhaku_obj.GetComponent<Kokuhaku>();
    titlescript = title_obj.GetComponent<Title>();
    evendscript = evend_obj.GetComponent<Evend>();

    //---テーブルのゲームオブジェクトを配列に格納する---
    tables[0] = table1;
    tables[1] = table2;
    tables[2] = table3;
    tables[3] = table4;
    //---テーブルのセットをオフにする---
    tableset(false);
    //---参加者のゲームオブジェクトを配列に格納する---
    ch_m[0] = ch1_m;
    ch_m[1] = ch2_m;
    ch_m[2] = ch3_m;
    ch_m[3] = ch4_m;
    ch_w[0] = ch1_w;
    ch_w[1] = ch2_w;
    ch_w[2] = ch3_w;
    ch_w[3] = ch4_w;
    //---参加者のアニメーターを配列に格納する
    ch_manim[0] = ch_m[0].GetComponent<Animator>();
    ch_manim[1] = ch_m[1].GetComponent<Animator>();
    ch_manim[2] = ch_m[2].GetComponent<Animator>();
    ch_manim[3] = ch_m[3].GetComponent<Animator>();
    ch_wanim[0] = ch_w[0].GetComponent<Animator>();
    ch_wanim[1] = ch_w[1].GetComponent<Animator>();
    ch_wanim[2] = ch_w[2].GetComponent<Animator>();
    ch_wanim[3] = ch_w[3].GetComponent<Animator>();
    //---参加者の座標を入力---
    ch_m_pos[0] = new Vector3(18, -41 - posch, 90);
    ch_m_pos[1] = new Vector3(36, -37 - posch, 90);
    ch_m_pos[2] = new Vector3(52, -31 - posch, 90);
    ch_m_pos[3] = new Vector3(67, -23 - posch, 90);
    ch_w_pos[0] = new Vector3(-18, -41 - posch, 90);
    ch_w_pos[1] = new Vector3(-36, -37 - posch, 90);
    ch_w_pos[2] = new Vector3(-52, -31 - posch, 90);
    ch_w_pos[3] = new Vector3(-67, -23 - posch, 90);
    ch_m_kpos[0] = new Vector3(47, -41 - posch, 90);
    ch_m_kpos[1] = new Vector3(40, -26 - posch, 90);
    ch_m_kpos[2] = new Vector3(33, -11 - posch, 90);
    ch_m_kpos[3] = new Vector3(26, +4 - posch, 90);
    ch_w_kpos[0] = new Vector3(-47, -41 - posch, 90);
    ch_w_kpos[1] = new Vector3(-40, -26 - posch, 90);
    ch_w_kpos[2] = new Vector3(-33, -11 - posch, 90);
    ch_w_kpos[3] = new Vector3(-26, +4 - posch, 90);
    ch_m_endpos[0] = new Vector3(50, -41 - posch, 90);
    ch_m_endpos[1] = new Vector3(51, -26 - posch, 90);
    ch_m_endpos[2] = new Vector3(48, -11 - posch, 90);
    ch_m_endpos[3] = new Vector3(38, +4 - posch, 90);
    ch_w_endpos[0] = new Vector3(-50, -41 - posch, 90);
    ch_w_endpos[1] = new Vector3(-51, -26 - posch, 90);
    ch_w_endpos[2] = new Vector3(-48, -11 - posch, 90);
    ch_w_endpos[3] = new Vector3(-38, +4 - posch, 90);

    //---フェールを最初に戻します---
    appealflag = false;//appealflag を false にします。
    phasecount = 0;//phasecountを0にします。

    //---プレイヤーの設定---
    for (int i = 0; i < target_n_m.Length; i++)
    {
      //---指定者を決める---
      target_n_m[i] = UnityEngine.Random.Range(0, 4);
      target_n_w[i] = UnityEngine.Random.Range(0, 4);

      //---告白済みの判定---
      kokuflag[i] = false;

      //---告白相手と成功両方のカウント---
      kokuseikou_m[i] = false;
      kokuseikou_w[i] = false;

      //---カットインのキャラを決める
      cutinnum[i] = 0;
    }

    //---女性キャラを反対に向かせます---
    Vector3 scale = ch_w[0].transform.localScale;
    // Copies ch_w[0]'s scale with x forced to -1 and gives it to all four women, mirroring them;
    // their y and z scale therefore follow ch_w[0].
    scale.x = -1;
    ch_w[0].transform.localScale = scale;
    ch_w[1].transform.localScale = scale;
    ch_w[2].transform.localScale = scale;
    ch_w[3].transform.localScale = scale;

    //---タイトルコルーチンへ---
    titlescript.maciconwait();
  }
//---Start終わり

//---テーブルを出すか出さないか---
  void tableset(bool s)
  {
    //---テーブルの数だけ指定したbool値を設定します---
    for (int i = 0; i < tables.Length; i++)
    {
      tables[i].SetActive(s);
    }
  }
//---テーブルの出現終わり---


/************************************************************/

//---ゲーム開始の処理
  public void gamestart()
  {
    cartenscript.gamestart();//---幕を上がらせます---
    // jkcount is 0 on the first run, so the introductions start with ch_m[0].
    DOVirtual.DelayedCall(1, () => { jikoshoukai(jkcount); });
  }
//---ゲームスタート---

//---自己紹介---
  void jikoshoukai(int i)
  {
      // Each pass walks one character to the centre (0, -25, 90) over 2 s, hops once, shows a 1 s
      // name bubble, then after 2 s jikoshoukaimodoru walks it back and calls this method with the
      // next index; after index 7 the curtain closes and phase 0 begins.
      if(jkcount <= 7)
      {
        Animator anim;
        GameObject tag;

        // The argument i and jkcount hold the same value here, since every caller passes jkcount.
        if(jkcount <= 3)
        {
          tag = ch_m[i];
          anim = ch_manim[i];
          anim.SetTrigger("walk_r");
        }
        else
        {
          tag = ch_w[i - 4];
          anim = ch_wanim[i - 4];
          anim.SetTrigger("walk_l");
        }

        Debug.Log("jikkyou");

        tag.transform.DOMove
        (
          new Vector3(0, -25, 90), 2
        ).OnComplete(() =>
          {
            anim.SetTrigger("def");

            tag.transform.DOLocalJump
        (
          new Vector3(0, -25, 90), 10, 1, 0.3f
        ).OnComplete(() =>
              {
                fukidasi(jkcount, "name", 1);

                DOVirtual.DelayedCall(2, () => { jikoshoukaimodoru(jkcount); });
              }
            );
          }
        );

      }
    else
    {
      cartenscript.faseend(1);
      phasescript.Phasestart(phasecount);
    }
  }

  /// <summary>
  /// Spawns a copy of f_name 25 units above character i (0–3 a man, 4–7 a woman), parented to that
  /// character so it follows it, and destroys it after t seconds.
  /// </summary>
  void fukidasi(int i, string txt, float t)
  {
    GameObject tag;
    if(i <= 3)
    {
      tag = ch_m[i];
    }
    else
    {
      tag = ch_w[i - 4];
    }

    Transform chobj = tag.transform;
    Vector3 chpos = tag.transform.position;

    Vector3 movetag = new Vector3(chpos.x, chpos.y + 25, chpos.z);

    GameObject inst = Instantiate(f_name, movetag, Quaternion.identity, chobj);

    // Women carry a -1 x scale from Start, so the bubble's own x scale is set to -10 under them.
    if(i >= 4)
    {
      Vector3 insscale = inst.transform.localScale;
      insscale.x = -10;
      inst.transform.localScale = insscale;
    }

    Destroy(inst, t);
  }

  void jikoshoukaimodoru(int i)
  {
      if(jkcount <= 7)
      {
        GameObject tag;
        Vector3 backpos;
        Animator anim;

        if(jkcount <= 3)
        {
          tag = ch_m[i];
          backpos = ch_m_pos[i];
          anim = ch_manim[i];

          anim.SetTrigger("walk_r");
        }
        else
        {
          tag = ch_w[i - 4];
          backpos = ch_w_pos[i - 4];
          anim = ch_wanim[i - 4];

          anim.SetTrigger("walk_r");
        }

        // Incremented before the walk back so the OnComplete call below starts the next character.
        jkcount++;

        // Switches back to the idle trigger when the 2 s walk ends.
        DOVirtual.DelayedCall(2, () =>
          {
            anim.SetTrigger("def");
          }
        );

        tag.transform.DOMove
        (
          backpos, 2
        ).OnComplete(() =>
          {
            jikoshoukai(jkcount);
          }
        );
      }
  }
//---自己紹介終わり---

  public void soudan()
  {
    //---プレイヤーが出てくるせりふが並ぶフェール---
    soudanscript.Phasestart();
  }

  /// <summary>
  /// Shows the tables and curtain for the current phase, puts a 3 s "…" bubble over all eight
  /// characters, and after 2 s sets appealflag so Update starts the 10 s phase timer.
  /// </summary>
  public void soudan_end()
  {
    tableset(true);
    cartenscript.fasestart(phasecount);

    for(int i = 0; i < 8; i++)
    {
      fukidasi(i, "…", 3);
    }

    DOVirtual.DelayedCall(2, () =>
    {
      appealflag = true;
    });

  }

  void Update()
    {
    // The phase ends on the first frame where accumulated time reaches timeOut (10 s); phasecount
    // 0 and 1 lead to the next phase and 2 starts the confession stage, giving three appeal
    // phases.
    if (appealflag)
    {
      timeElapsed += Time.deltaTime;
      if (timeElapsed >= timeOut)
        {
          timeElapsed = 0f;

          // Cleared so the timer fires once per phase; soudan_end sets it again.
          appealflag = false;
          //---幕を下がらせます---
          cartenscript.faseend(1);

          if(phasecount < 2)
          {
            phasecount++;
            phasescript.Phasestart(phasecount);
            Debug.Log("phase/"+ phasecount);
          }
          else
          {
            DOVirtual.DelayedCall(1, () =>
            {
              kokuhakuscript.kokuhaku_start();//---告白編へ---
            });
          }
        }
    }


  }

  //---告白フェール---
  public void kokuhaku()
  {
    // Counts flagged men and leaves kokuhakucount at the highest unflagged index, so turns run
    // from man 3 down; e.g. flags {F, F, T, T} give count 2 and kokuhakucount 1.
    int count = 0;
    for (int i = 0; i < kokuflag.Length; i++)
    {
      if(kokuflag[i] == true)
      {
        count = count + 1;
      }
      else
      {
        kokuhakucount = i;
      }
    }

    // With all four flagged, nobody is left to confess and the scene ends here.
    if(count == 4)
    {
      evendscript.sippai();
    }
    else
    {
      if(kokuflag[kokuhakucount] == false)
      {
        kokuflag[kokuhakucount] = true;//---kokuflagを入れます---
        playerpos = ch_m_kpos[kokuhakucount];//---プレイヤーの座標を格納します---
        // Only read by cutinend, and cutinstart overwrites it before that.
        matta_n = UnityEngine.Random.Range(0, 3);
        // Snaps every character not yet in a couple to its confession spot before the walks start.
        kokuhakupos();

        tableset(false);
        cartenscript.fasestart(1);

        DOVirtual.DelayedCall(1, () =>
        {
          ch_manim[kokuhakucount].SetTrigger("walk_l");
        });

        // After a 1 s delay the confessor walks to 15 units left of his confession spot, then the
        // woman he chose walks to 20 units right of hers.
        ch_m[kokuhakucount].transform.DOMove//告白者の移動
        (
          new Vector3(playerpos.x - 15, playerpos.y, playerpos.z), 1
        ).SetEase(Ease.Linear).SetDelay(1).OnComplete(() =>
          {
            fukidasi(kokuhakucount, "name", 1);

            ch_manim[kokuhakucount].SetTrigger("def");

            ch_wanim[target_n_m[kokuhakucount]].SetTrigger("walk_l");
            ch_w[target_n_m[kokuhakucount]].transform.DOMove//告白受けの移動
            (
              new Vector3(ch_w_kpos[target_n_m[kokuhakucount]].x + 20, ch_w_kpos[target_n_m[kokuhakucount]].y, ch_w_kpos[target_n_m[kokuhakucount]].z), 1
            ).SetEase(Ease.Linear).SetDelay(1).OnComplete(() =>
                {
                  ch_wanim[target_n_m[kokuhakucount]].SetTrigger("def");

                  // Every other man without a turn who chose the same woman is flagged, losing his
                  // own turn, and appended to cutinnum to interrupt this confession.
                  for(int i = 0; i < ch_m_kpos.Length; i++)
                  {
                    if(kokuhakucount != i)//今の番号がkokuhakucountでないなら
                    {
                      if( kokuflag[i] == false)//まだ告白していないなら
                      {
                        if(target_n_m[kokuhakucount] == target_n_m[i])
                        {
                          kokuflag[i] = true;
                          cutinnum[cutincount] = i;
                          cutincount++;
                        }
                      }
                    }
                  }
                  Debug.Log("kekka" + cutincount);

                  // Without rivals the result is decided at once; otherwise the cut-ins play first
                  // and cutinstart calls kekka when they run out.
                  if(cutincount == 0)
                  {
                    kekka();
                  }
                  else{
                    cutinstart(cutinnum);
                  }
                }
              );
          }
        );
      }
    }
  }

  /// <summary>
  /// Plays the cut-in at cutins[lopcount]: the rival hops twice on his confession spot, then
  /// cutinscript.cutin runs; cutinend advances lopcount and calls back here, and once lopcount
  /// reaches cutincount kekka decides the result.
  /// </summary>
  public void cutinstart(int[] cutins)
  {
      if(cutincount > lopcount)
      {
        matta_n = cutins[lopcount];

        ch_m[cutins[lopcount]].transform.DOLocalJump
        (
          ch_m_kpos[cutins[lopcount]], 10, 2, 0.6f
        ).SetDelay(1).SetEase(Ease.Linear).OnComplete(() =>
          {
            cutinscript.cutin();
          }
        );
      }
      else
      {
        kekka();
      }
  }

  /// <summary>
  /// Walks the interrupting man matta_n to the spot 15 units left of his confession position, shows
  /// his name bubble, and 1 s later moves on to the next queued cut-in.
  /// </summary>
  public void cutinend()
  {
    DOVirtual.DelayedCall(0.1f, () =>
    {
      ch_manim[matta_n].SetTrigger("walk_l");
      ch_m[matta_n].transform.DOMove//---カットインの人、元の位置に歩かせる
      (
        new Vector3(ch_m_kpos[matta_n].x - 15, ch_m_kpos[matta_n].y, ch_m_kpos[matta_n].z), 1
      ).SetEase(Ease.Linear).OnComplete(() =>
        {
        fukidasi(matta_n, "name", 1);

        ch_manim[matta_n].SetTrigger("def");

        DOVirtual.DelayedCall(1, () =>
          {
          lopcount++;//---カットインの回数をカウント
          cutinstart(cutinnum);
          }
        );
      }
    );
    });
  }

  /// <summary>
  /// Success needs a mutual choice: the woman man kokuhakucount chose must have chosen him back;
  /// cut-in rivals do not change the outcome.
  /// </summary>
  void kekka()//告白の結果
  {
    // Women's bubbles use indexes 4–7, so 4 is added to the woman index; this bubble stays 5 s.
    fukidasi((target_n_m[kokuhakucount] + 4), "name", 5);
    kokuhakuseikou = target_n_m[kokuhakucount];

    //告白した女の子が指名した男の子と告白者が一致したら
    if(target_n_w[kokuhakuseikou] == kokuhakucount)
    {
      // The heart and its particle object both spawn 23 units right and 3 up of the woman's
      // confession spot, and the particle is parented to the heart so it travels with it.
      GameObject loveobj_inst = Instantiate(loveobj, new Vector3(ch_w_kpos[kokuhakuseikou].x + 23, ch_w_kpos[kokuhakuseikou].y + 3, ch_w_kpos[kokuhakuseikou].z), Quaternion.identity);//---ハートを出現する
      GameObject lovept_inst = Instantiate(lovept, new Vector3(ch_w_kpos[kokuhakuseikou].x + 23, ch_w_kpos[kokuhakuseikou].y + 3, ch_w_kpos[kokuhakuseikou].z), Quaternion.identity);//---ハートを出現する

      lovept_inst.transform.parent = loveobj_inst.transform;
      loveobj_inst.name = "Lovept";

      // Draws the heart above the particle by sorting order when each has a SpriteRenderer.
      if(loveobj_inst.GetComponent<SpriteRenderer>())
      {
        rend = loveobj_inst.GetComponent<SpriteRenderer>();
        rend.sortingOrder = 15;
      }

      if(lovept_inst.GetComponent<SpriteRenderer>())
      {
        rend = lovept_inst.GetComponent<SpriteRenderer>();
        rend.sortingOrder = 2;
      }

      // Flight time is 200 divided by the floored pair distance, so a closer pair gets a slower
      // heart; for man 3 and woman 3 the spots are (26, -6) and (-26, -6), distance 52, giving
      // about 3.85 s, and the particles restart after range / 100, about 0.04 s.
      float range = Mathf.Floor(Vector3.Distance(ch_w_kpos[kokuhakuseikou], ch_m_kpos[kokuhakucount]));
      range = 2.0f / (range / 100);

      Debug.Log("Distance:" + range);

      loveparticle = lovept_inst.GetComponent<ParticleSystem>();
      loveparticle.Stop();

      DOVirtual.DelayedCall(range / 100, () =>
      {
        loveparticle.Play();
      });

      loveobj_inst.transform.DOMove
      (
        new Vector3(ch_m_kpos[kokuhakucount].x - 16, ch_m_kpos[kokuhakucount].y + 3, ch_m_kpos[kokuhakucount].z), range
      ).SetEase(Ease.Linear).OnComplete(() =>//---生成されたハートが時間経過で移動
      {
        // The heart shrinks over 1 s while this 5.1 s delay runs, then it is destroyed and seikou
        // walks the couple off.
        DOVirtual.DelayedCall(5.1f, () =>
        {
          Destroy(loveobj_inst);
          seikou();
        });

        ch_manim[kokuhakucount].SetTrigger("fun"); // 男キャラクターをfunに
        loveparticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);

        loveobj_inst.transform.DOScale(Vector3.zero, 1);//---ハートを消す
    });
    }
    else
    {
      // On refusal the man cries and, 4 s later, kokuhaku moves to the next man without a turn.
      DOVirtual.DelayedCall(4, () =>
      {
        kokuhaku();
      });
      ch_manim[kokuhakucount].SetTrigger("cry");
    }
  }

void kokuhakupos()
{
  for(int i = 0; i < ch_m_kpos.Length; i++)
  {
    if(kokuseikou_m[i] != true)
    {
      ch_m[i].transform.position = ch_m_kpos[i];
    }
    if(kokuseikou_w[i] != true)
    {
      ch_w[i].transform.position = ch_w_kpos[i];
    }
  }
}

/// <summary>
/// Marks both partners as a couple, sends every other unpaired character to its end spot, and walks
/// the pair to x 10 and -10 at y -10, where each steps inward and back, moves to the MachiCon_end
/// sorting layer and after 3 s walks off; both chains take 8.9 s and the woman's calls kokuhaku for
/// the next man.
/// </summary>
void seikou()//無事に成功したら
{
  kokuseikou_m[kokuhakucount] = true;
  kokuseikou_w[target_n_m[kokuhakucount]] = true;

  ch_manim[kokuhakucount].SetTrigger("walk_l");
  ch_wanim[target_n_m[kokuhakucount]].SetTrigger("walk_l");

  chendmove(target_n_m[kokuhakucount]);//チェンムーブに女の子を送る

  ch_w[target_n_m[kokuhakucount]].transform.DOMove
  (
    new Vector3(10, 0 - posch, ch_w_endpos[target_n_m[kokuhakucount]].z), 2
  ).SetEase(Ease.Linear).OnComplete(() =>
    {
        ch_wanim[target_n_m[kokuhakucount]].SetTrigger("def");

        ch_w[target_n_m[kokuhakucount]].transform.DOMove(new Vector3(5, 0 - posch, ch_w_endpos[kokuhakucount].z), 0.2f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() => {

          ch_w[target_n_m[kokuhakucount]].transform.DOMove(new Vector3(10, 0 - posch, ch_w_endpos[kokuhakucount].z), 0.2f).SetEase(Ease.Linear).OnComplete(() => {

            ch_wanim[target_n_m[kokuhakucount]].SetTrigger("fun");

            Renderer rend = ch_w[target_n_m[kokuhakucount]].GetComponent<Renderer>();
            rend.sortingLayerName = "MachiCon_end";
            rend.sortingOrder = 2;

            DOVirtual.DelayedCall(3, () => {

              ch_wanim[target_n_m[kokuhakucount]].SetTrigger("walk_r");

              ch_w[target_n_m[kokuhakucount]].transform.DOMove(new Vector3(ch_w_endpos[target_n_m[kokuhakucount]].x + 10, ch_w_endpos[target_n_m[kokuhakucount]].y, ch_w_endpos[target_n_m[kokuhakucount]].z), 3).SetEase(Ease.Linear).OnComplete(() => {
                ch_wanim[target_n_m[kokuhakucount]].SetTrigger("fun");
                ch_manim[kokuhakucount].SetTrigger("fun");
                kokuhaku();
              });
            });
          });

        });

      });

  ch_m[kokuhakucount].transform.DOMove
  (
    new Vector3(-10, 0 - posch, ch_m_kpos[kokuhakucount].z), 2
  ).SetEase(Ease.Linear).OnComplete(() =>
    {
      ch_manim[kokuhakucount].SetTrigger("def");

      ch_m[kokuhakucount].transform.DOMove(new Vector3(-5, 0 - posch, ch_m_kpos[kokuhakucount].z), 0.2f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() => {

        ch_m[kokuhakucount].transform.DOMove(new Vector3(-10, 0 - posch, ch_m_kpos[kokuhakucount].z), 0.2f).SetEase(Ease.Linear).OnComplete(() => {

          ch_manim[kokuhakucount].SetTrigger("fun");

          // Runs on the man's chain only, so once per couple.
          koku_okscript.enstart();

          Renderer rend = ch_m[kokuhakucount].GetComponent<Renderer>();
           rend.sortingLayerName = "MachiCon_end";
           rend.sortingOrder = 2;

          DOVirtual.DelayedCall(3, () => {

            ch_manim[kokuhakucount].SetTrigger("walk_l");
                ch_m[kokuhakucount].transform.DOMove(new Vector3(ch_w_endpos[target_n_m[kokuhakucount]].x - 10, ch_w_endpos[target_n_m[kokuhakucount]].y, ch_w_endpos[target_n_m[kokuhakucount]].z), 3).SetEase(Ease.Linear).OnComplete(() => {});
          });
        });

      });
    }
  );
}

/// <summary>
/// t is the woman just paired, skipped along with the confessor; each other unpaired character
/// walks to its end spot in 1 s and chact returns it to idle after 1 s.
/// </summary>
void chendmove(int t)
{
    for(int i = 0;i < ch_m.Length;i++)//男の子
    {
      if(i != kokuhakucount)
      {
        if(kokuseikou_m[i] != true)
        {
          ch_manim[i].SetTrigger("walk_r");
          chact(i, 0);
          ch_m[i].transform.DOMove
          (
            ch_m_endpos[i], 1
          ).SetEase(Ease.Linear).OnComplete(() =>
            {

            }
          );
        }
      }

      if(i != t)
      {
        if(kokuseikou_w[i] != true)
        {
          ch_wanim[i].SetTrigger("walk_r");
          chact(i, 1);
          ch_w[i].transform.DOMove
          (
            ch_w_endpos[i], 1
          ).SetEase(Ease.Linear).OnComplete(() =>
            {

            }
          );
        }
      }
    }
}

/// <summary>
/// s == 1 picks the woman with index i, any other value the man.
/// </summary>
void chact(int i, int s)
{

  DOVirtual.DelayedCall(1, () =>
    {
      if(s == 1)
      {
        ch_wanim[i].SetTrigger("def");
      }
      else
      {
        ch_manim[i].SetTrigger("def");
      }
    }
  );
}

/// <summary>
/// Logs and hands the success ending to evendscript.
/// </summary>
public void transition()
{
  Debug.Log("end");
  evendscript.seikou();
}

//---外部と連携する変数---
  public static bool gamestartflag = false;
  public bool vewflag;

  /// <summary>
  /// Prefabs instantiated by kekka: lovept carries the ParticleSystem, loveobj the heart that flies
  /// to the man.
  /// </summary>
  public GameObject lovept;
  public GameObject loveobj;

  /// <summary>
  /// Scratch reference reused by kekka for each spawned object's SpriteRenderer.
  /// </summary>
  private SpriteRenderer rend;

  //---告白成功すると使われる変数---
  public ParticleSystem loveparticle;

}//---☆☆☆マシコネ終わり☆☆☆---
