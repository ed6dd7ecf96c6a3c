/*
 * Shows the result of a profile update or exchange. receive stores the scene parameters, and Start
 * reads them: user 1, user 2, a mode where 1 means update and anything else means exchange, and
 * the camera depth. Start then sends the matching GameCall, sets the closing text and sets up each
 * user's characters. If receive has not run before Start, Start fills in defaults: the current
 * player, a test user, mode 1 and depth 2.
 */
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.Lib.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfExcBehaviour : MonoBehaviour, IReceiver,IEventSystemHandler
{

    [SerializeField]
    private Camera mcamera = null;

    [SerializeField]
    private GameEventHandler handler = null;

    [SerializeField]
    private GameObject ch1_1;
    [SerializeField]
    private GameObject ch1_2;
    [SerializeField]
    private GameObject ch2_1;
    [SerializeField]
    private GameObject ch2_2;

    [SerializeField]
    private Text endText;

    private User user1;
    private User user2;

    private CharaBehaviour chb11;
    private CharaBehaviour chb12;
    private CharaBehaviour chb21;
    private CharaBehaviour chb22;

    private object[] mparam; 
	
    void Awake() {
        chb11  = ch1_1.gameObject.GetComponent<CharaBehaviour>();
        chb12 = ch1_2.gameObject.GetComponent<CharaBehaviour>();
        chb21 = ch2_1.gameObject.GetComponent<CharaBehaviour>();
        chb22 = ch2_2.gameObject.GetComponent<CharaBehaviour>();

    }

    /// <summary>
    /// Keeps the array as given; Start reads it later.
    /// </summary>
    public void receive(params object[] parameter) {
        mparam = parameter;
    }

    void Start () {

        if (mparam == null) {
            mparam = new object[4];
            mparam[0] = ManagerObject.instance.player;
            mparam[1] = new TestUser(1, UserKind.ANOTHER, UserType.MIX2, 0, 16, 18, 0, 1);
            mparam[2] = 1;
            mparam[3] = 2;
        }

        user1 = mparam[0] as User;
        user2 = mparam[1] as User;
        // Shorter arrays fall back to mode 0 (exchange) and depth 2. For example, { player, other
        // } gives an exchange drawn at depth 2. The (int) casts need boxed ints in those slots.
        int mode = mparam.Length >= 3 ? (int)mparam[2] : 0;
        int depth =  mparam.Length >= 4 ? (int)mparam[3] : 2;
        mcamera.depth = depth;

        GameCall call;

        // プロフ更新
        if (mode == 1) {
            call = new GameCall("UpdateProfile", new object[] { user1, user2 });
            endText.text = "プロフィールを こうしん しました";
        }
        // プロフ交換
        else {
            call = new GameCall("ExchangeProfile", new object[] { user1, user2 });
            endText.text = "プロフィールを こうかん しました";
        }
        
        // The request is sent before the characters are set up; nothing here waits for a reply.
        ManagerObject.instance.connect.send(call);

        chb11.init(user1.chara1);
        chb21.init(user2.chara1);
        // A user with no second character has that slot hidden instead of initialized.
        if (user1.chara2 != null) {
            chb12.init(user1.chara2);
        }
        else {
            ch1_2.gameObject.SetActive(false);
        }
        if (user2.chara2 != null) {
            chb22.init(user2.chara2);
        }
        else {
            ch2_2.gameObject.SetActive(false);
        }
    }
 
    void Update () {
	}
}
