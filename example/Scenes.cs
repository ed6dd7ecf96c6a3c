// The engine's part for this project: a builder for each scene the code loads, making the objects
// the scene's scripts reference, adding the project's components, setting their serialized fields
// and wiring the buttons to the script methods they call.
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.Title;
using PelroRex.ToyLink;
using PelroRex.Town;
using System.Linq;
using PelroRex.Lib.Net;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.View;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class Scenes
    {
        /// <summary>Registers every scene's builder; Title first (build index 0).</summary>
        public static void RegisterAll()
        {
            SceneManager.Register("Title", Title);
            SceneManager.Register("Home", Home);
            SceneManager.Register("ToyLink", ToyLink);
            SceneManager.Register("Town", Town);
            SceneManager.Register("GestGate", GestGate);
            SceneManager.Register("MachiCon", MachiCon);
            SceneManager.Register("Profile_town", ProfileTown);
            SceneManager.Register("Profile_exchange", ProfileExchange);
            SceneManager.Register("Propose", Propose);
            SceneManager.Register("Achieves", Achieves);
            SceneManager.Register("Discover", Discover);
            SceneManager.Register("Setting", Setting);
            SceneManager.Register("Test", Test);
            SceneManager.Register("AvatarTest", AvatarTest);
            SceneManager.Register("BLESample", BLESample);
            // Their scripts are not in this repository: empty scenes.
            SceneManager.Register("Marriage", () => TestRegisterObject());
            SceneManager.Register("MarriageDate", () => TestRegisterObject());
        }

        /// <summary>
        /// The object a scene carries for playing it alone: TestRegister with the driver components
        /// it takes by interface (it removes itself when the app already runs).
        /// </summary>
        static GameObject TestRegisterObject(bool realSound = false)
        {
            GameObject test = Obj("TestRegister");
            test.AddComponent<ViewManagerDriver>();
            test.AddComponent<ConnectManagerDriver>();
            if (realSound) { Sound(test); } else { test.AddComponent<SoundManagerDriver>(); }
            test.AddComponent<BLEManagerStub>();
            test.AddComponent<TestRegister>();
            return test;
        }

        static Camera MainCamera()
        {
            Camera camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            return camera;
        }

        static GameObject Panel(string name, GameObject parent, bool active = false) { return Obj(name, parent, active); }

        /// <summary>The web view panel a web viewer references: its root, sample text and the view.</summary>
        static T WebViewer<T>(T viewer, Camera camera) where T : Component
        {
            GameObject root = Obj("WebViewRoot", viewer.gameObject);
            ((RectTransform)root.transform).sizeDelta = new Vector2(1152, 662);
            Set(viewer, "maincamera", camera);
            Set(viewer, "webviewRoot", root);
            Set(viewer, "samletext", Text("SampleText", root, "sample"));
            Set(viewer, "webview", Obj("WebView", root, false, typeof(RectTransform), typeof(WebViewObject)));
            return viewer;
        }

        /// <summary>
        /// The debug window: DebugBehaviour with its log, command and status panels under the
        /// status bar (StatusBehaviour), kept across scenes.
        /// </summary>
        static GameObject DebugWindow(GameObject reg)
        {
            GameObject status = Obj("Status");
            GameObject debug = Obj("Debug", status);
            DebugBehaviour db = debug.AddComponent<DebugBehaviour>();
            db.window = Obj("DebugWindow", debug);
            Button("DebugButton", status, db.clickDebug);
            Button("CopyButton", db.window, db.OnCopy);

            DebugPanel1 p1 = Add<DebugPanel1>("LogPanel", db.window);
            p1.putlog = Text("LogText", p1.gameObject);
            p1.scrollRect = p1.gameObject.AddComponent<ScrollRect>();
            DebugPanel2 p2 = Add<DebugPanel2>("CommandPanel", db.window);
            p2.logt = Text("CommandLog", p2.gameObject);
            p2.inputf = Add<InputField>("CommandInput", p2.gameObject);
            p2.webapi = reg;
            Button("ExecButton", p2.gameObject, p2.OnExec);
            DebugPanel3 p3 = Add<DebugPanel3>("StatusPanel", db.window);
            p3.configtext = Text("StatusText", p3.gameObject);
            db.panels = new[] { p1.gameObject, p2.gameObject, p3.gameObject };
            for (int i = 0; i < db.panels.Length; i++)
            {
                int index = i;
                Button("Tab" + (i + 1), db.window, () => db.clickTab(index));
            }

            Set(status.AddComponent<StatusBehaviour>(), "views", new[] { Panel("StatusView", status, true) });
            Set(status.GetComponent<StatusBehaviour>(), "debugv", debug);
            return debug;
        }

        /// <summary>
        /// Title, the program's start: the Register object, the debug window, and the Title canvas
        /// with TitleMain and its views in ViewKind order.
        /// </summary>
        static void Title()
        {
            Camera camera = MainCamera();
            RegisterObject();

            GameObject canvas = Obj("TitleCanvas");
            TitleMain title = canvas.AddComponent<TitleMain>();
            GameObject[] views = new GameObject[8];
            for (int i = 0; i < views.Length; i++) { views[i] = Panel("View" + (i + 1), canvas); }

            View2 tap = views[1].AddComponent<View2>();
            Set(tap, "handler", canvas.AddComponent<GameEventHandler>());
            Set(tap, "verText", Text("VersionText", views[1]));
            Set(tap, "tapstart", Button("TapStart", views[1], title.clickview).gameObject);

            View3 dl = views[2].AddComponent<View3>();
            Set(dl, "targetObject", canvas);
            Set(dl, "logtext1", Text("TotalSize", views[2]));
            Set(dl, "logtext2", Text("LoadedSize", views[2]));
            Set(dl, "bar", Image("ProgressBar", views[2]).gameObject);
            Download runner = views[2].AddComponent<Download>();
            runner.Ch = (RectTransform)Image("DownloadChara", views[2]).transform;
            runner.speed = 0.05f;

            Text("NoConnectMessage", views[3], "通信できません");
            Button("NoConnectYes", views[3], () => title.clickbutton("yes"));
            Button("NoConnectNo", views[3], () => title.clickbutton("no"));

            Set(views[6].AddComponent<View7>(), "subtext", Text("SizeText", views[6]));
            Button("ConfirmYes", views[6], () => title.clickbutton("yes"));
            Button("ConfirmNo", views[6], () => title.clickbutton("no"));

            WebViewer(views[7].AddComponent<View8>(), camera);
            Button("Agree", views[7], () => title.clickbutton("doui"));
            Set(title, "views", views);
        }

        /// <summary>
        /// ToyLink: ToyLinkMain with its fifteen views in the order its states index them, the
        /// dialogs' buttons wired to clickbutton labels, and ToyLinkEventController.
        /// </summary>
        static void ToyLink()
        {
            Camera camera = MainCamera();
            TestRegisterObject();
            GameObject canvas = Obj("ToyLinkCanvas");
            ToyLinkMain main = canvas.AddComponent<ToyLinkMain>();
            main.handler = canvas.AddComponent<GameEventHandler>();
            ToyLinkEventHandler events = canvas.AddComponent<ToyLinkEventHandler>();
            GameObject[] views = new GameObject[15];
            for (int i = 0; i < views.Length; i++) { views[i] = Panel("View" + (i + 1), canvas); }
            UnityEngine.Events.UnityAction<string> click = main.clickbutton;

            PelroRex.ToyLink.View1 top = views[0].AddComponent<PelroRex.ToyLink.View1>();
            Set(top, "btn1", Button("ByeMix1", views[0], () => click("byemix1")));
            Set(top, "btn2", Button("CallMix1", views[0], () => click("callmix1")));
            Button("CallMix2", views[0], () => click("callmix2"));
            Button("ReturnMix2", views[1], () => click("returnmix2"));
            Button("ResetMix2", views[1], () => click("resetmix2"));
            Button("Relink", views[1], () => click("callmix2"));
            Button("Tsushin", views[2], () => click("tsushin"));
            Button("ToyList", views[2], () => click("tkakunin"));
            Set(views[3].AddComponent<View4>(), "btn1", Obj("Connecting", views[3]));
            for (int i = 4; i <= 5; i++)
            {
                View5 charas = views[i].AddComponent<View5>();
                Set(charas, "chara1", Chara("Chara" + (i + 1) + "_1", views[i]));
                Set(charas, "chara2", Chara("Chara" + (i + 1) + "_2", views[i]));
            }
            ToyLinkEventController controller = views[4].AddComponent<ToyLinkEventController>();
            Set(controller, "ch1_1", views[4].transform.Find("Chara5_1").gameObject);
            Set(controller, "ch1_2", views[4].transform.Find("Chara5_2").gameObject);
            Button("ReturnYes", views[6], () => click("yes"));
            Button("Retry", views[7], main.clickRetry);

            View11 list = views[10].AddComponent<View11>();
            GameObject[] toys = new GameObject[3], spaces = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                toys[i] = Button("Toy" + (i + 1), views[10], () => list.touchToy(index)).gameObject;
                Text("TitleText", toys[i]);
                spaces[i] = Panel("Space" + (i + 1), views[10], true);
            }
            Set(list, "handler", events);
            Set(list, "toys", toys);
            Set(list, "spaces", spaces);

            View12 pass = views[11].AddComponent<View12>();
            InputField[] inputs = new InputField[4];
            for (int i = 0; i < inputs.Length; i++)
            {
                inputs[i] = Add<InputField>("Pass" + (i + 1), views[11]);
                inputs[i].onEndEdit.AddListener(text => pass.InputUpdate());
            }
            Set(pass, "inputs", inputs);
            Set(pass, "btns", new[] { Button("PassClear", views[11], pass.touchFirst), Button("PassEnter", views[11], () => click("ptouroku")) });

            View13 dialog = views[12].AddComponent<View13>();
            GameObject[] texts = new GameObject[8];
            for (int i = 0; i < texts.Length; i++) { texts[i] = Text("Confirm" + (i + 1), views[12], "confirm " + (i + 1)).gameObject; }
            Text("TitleText", texts[3]);
            GameObject yesno = Obj("DialogYesNo", views[12]);
            Button("DialogYes", yesno, () => click("yes"));
            Button("DialogNo", yesno, () => click("no"));
            Set(dialog, "texts", texts);
            Set(dialog, "btns", new[] { yesno, Button("DialogOk", views[12], () => click("yes")).gameObject });

            View14 message = views[13].AddComponent<View14>();
            GameObject[] messages = new GameObject[5];
            for (int i = 0; i < messages.Length; i++) { messages[i] = Text("Message" + (i + 1), views[13], "message " + (i + 1)).gameObject; }
            Set(message, "texts", messages);
            Set(message, "btns", new[] { Button("MessageClose", views[13], main.clickClose).gameObject, Button("MessageCheck", views[13], () => click("check")).gameObject });

            WebViewer(views[14].AddComponent<PelroRex.ToyLink.HelpView>(), camera);
            Toggle("HelpCheck", views[14], main.checkedhelpview);
            Button("HelpClose", views[14], main.removehelpview);
            foreach (int i in new[] { 0, 1, 4, 5, 8 }) { Button("Close" + (i + 1), views[i], main.clickClose); }
            foreach (int i in new[] { 2, 6, 7, 9, 10, 11 }) { Button("Back" + (i + 1), views[i], main.clickBack); }
            Set(main, "views", views);
        }

        /// <summary>
        /// A figure in town: TownUser with its characters (CharaAct, two characters tagged Chara with
        /// their colliders) and its pet (PetAct with its collider).
        /// </summary>
        static TownUser TownFigure(string name, string charasName, TownEventHandler handler)
        {
            GameObject root = Obj(name, null, true, typeof(Transform));
            TownUser user = root.AddComponent<TownUser>();
            GameObject charas = Obj(charasName, root, true, typeof(Transform));
            user.charaAct = charas.AddComponent<CharaAct>();
            Set(charas.AddComponent<Clickcon>(), "handler", handler);
            CharaBehaviour c1 = Chara(name + "Chara1", charas, false), c2 = Chara(name + "Chara2", charas, false);
            c1.tag = c2.tag = "Chara";
            foreach (CharaBehaviour c in new[] { c1, c2 }) { Box(c.gameObject, new Vector3(0, 0.75f, 0), new Vector3(1, 1.5f, 0.4f)); c.gameObject.AddComponent<ColliderBehaviour>(); }
            Set(user.charaAct, "ch1", c1);
            Set(user.charaAct, "ch2", c2);
            for (int i = 1; i <= 2; i++)
            {
                GameObject col = Obj(name + "Collider" + i, charas, true, typeof(Transform), typeof(Collider), typeof(CharaCollider));
                Set(user.charaAct, "col" + i, col);
            }
            GameObject pet = Obj(name + "Pet", root, true, typeof(Transform));
            user.petAct = pet.AddComponent<PetAct>();
            PetBehaviour pb = Pet(name + "PetBody", pet);
            pb.tag = "Pet";
            pb.gameObject.AddComponent<Collider>();
            Set(user.petAct, "pet", pb);
            Obj(name + "PetCollider", pet, true, typeof(Transform), typeof(Collider), typeof(PetCollider));
            return user;
        }

        /// <summary>
        /// Town: TownMain with its cover, windows (0 notify list, 3 stamps, 4 move confirm, 5
        /// alerts), the NPC sheet, the player's figure, the camera (CameraBehaviour), the stamp and
        /// figure prefabs, Notification, and the buttons of the town's screen.
        /// </summary>
        static void Town()
        {
            Camera camera = MainCamera();
            TestRegisterObject();
            TownEventHandler handler = Add<TownEventHandler>("TownEvents");
            GameObject canvas = Obj("TownCanvas");
            TownMain main = canvas.AddComponent<TownMain>();
            main.cover = Panel("Cover", canvas, true);
            main.npclist = Resources.Load<Entity_NpcList>("npclist");
            main.TownUserParent = Obj("TownUsers", null, true, typeof(Transform));
            main.tplayer = TownFigure("Player", "PlayerCharas", handler);
            main.TownUserPrefab = Simulator.Prefab(TownFigure("TownUser", "Charas", handler).gameObject);

            GameObject stamp = Obj("Stamp", null, true, typeof(Transform));
            StampAct act = stamp.AddComponent<StampAct>();
            Set(act, "stampsps", Sprites("stamp", 14));
            Set(act, "stamprender", stamp.AddComponent<SpriteRenderer>());
            main.StampPrefab = Simulator.Prefab(stamp);

            GameObject[] windows = new GameObject[6];
            for (int i = 0; i < windows.Length; i++) { windows[i] = Panel("Window" + (i + 1), canvas); }
            NotifyList notify = windows[0].AddComponent<NotifyList>();
            notify.handler = handler;
            notify.listBase = Obj("InfoList", windows[0]);
            InfoAct info = Add<InfoAct>("InfoItem", null);
            info.chb = Chara("InfoChara", info.gameObject);
            info.txtInfo = Text("InfoText", info.gameObject);
            info.btnMove = Button("InfoMove", info.gameObject, info.clickButton);
            notify.InfoItemPrefab = Simulator.Prefab(info.gameObject);
            Button("NotifyClose", windows[0], notify.clickClose);

            StampDialog stamps = windows[3].AddComponent<StampDialog>();
            Set(stamps, "handler", handler);
            Set(stamps, "buttons", new[] { Button("LookAll", windows[3], () => stamps.tapButton("lookall")).gameObject, Button("LookFriend", windows[3], () => stamps.tapButton("lookfriend")).gameObject });
            for (int i = 1; i <= 14; i++)
            {
                int id = i;
                Button("Stamp" + i, windows[3], () => stamps.tapStamp(id));
            }
            Button("StampErase", windows[3], () => stamps.tapButton("erase"));
            Button("StampClose", windows[3], () => stamps.tapButton("close"));

            TownConfirm confirm = windows[4].AddComponent<TownConfirm>();
            Set(confirm, "handler", handler);
            Set(confirm, "objs", new[] { Text("MoveMessage", windows[4], "ともだちの みーつパークに いく？").gameObject });
            Button("MoveYes", windows[4], () => confirm.tapButton("yes"));
            Button("MoveNo", windows[4], () => confirm.tapButton("no"));

            TownAlert alert = windows[5].AddComponent<TownAlert>();
            Set(alert, "handler", handler);
            string[] alerts = { "ともだちが いないよ", "みーつパークが いっぱいだよ", "おとなに なってから きてね", "ぱーてぃは まだ ひらいてないよ" };
            Set(alert, "objs", alerts.Select((a, i) => Text("Alert" + (i + 1), windows[5], a).gameObject).ToArray());
            Button("AlertClose", windows[5], () => alert.tapButton("close"));
            main.windows = windows;

            main.notifiy = Add<PelroRex.Town.Notification>("Notification", canvas);
            main.notifiy.content = Obj("NotifyBalloon", main.notifiy.gameObject);
            main.notifiy.Fukidashi = Text("Fukidashi", main.notifiy.content);
            Button("NotifyButton", canvas, () => main.clickButton("notify"));
            Button("StampButton", canvas, () => main.clickButton("stamp"));
            Button("PartyButton", canvas, () => main.clickButton("party"));
            Button("HomeButton", canvas, () => main.chageScene("Home"));
            Uicont ui = canvas.AddComponent<Uicont>();
            ui.enset = Panel("Enset", canvas);
            ui.enset_p = Panel("EnsetP", canvas);

            GameObject mask = Obj("Mask", canvas);
            mask.AddComponent<Maskscript>().tamatikon = Obj("Tamatikon", mask);
            CameraBehaviour cb = camera.gameObject.AddComponent<CameraBehaviour>();
            cb.handler = handler;
            cb.Cover = main.cover;
            cb.Mask = mask;
            cb.arrowL = Obj("ArrowL", canvas, false, typeof(RectTransform), typeof(PelroRex.Town.ChTouch));
            cb.arrowR = Obj("ArrowR", canvas, false, typeof(RectTransform), typeof(PelroRex.Town.ChTouch));
            cb.cam = camera;
            cb.tplayer = main.tplayer;
            GameObject gate = Obj("PartyGate", null, true, typeof(Transform));
            gate.transform.position = new Vector3(20, 0, -1);
            Set(cb, "partyGate", gate);
            // The world a tap reaches (layer 8): the street under the figures and the party house by its gate.
            Box(Obj("Street", null, true, typeof(Transform)), new Vector3(0, -0.5f, -2), new Vector3(100, 1, 10)).tag = "Street";
            Box(Obj("PartyHouse", null, true, typeof(Transform)), new Vector3(20, 2, 3), new Vector3(6, 4, 2)).tag = "House";
            camera.transform.position = new Vector3(0, 1.46f, -10);
            Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
            PelroRex.Town.town_objpush push = camera.gameObject.AddComponent<PelroRex.Town.town_objpush>();
            push.Mask = mask;
            mask.GetComponent<Maskscript>().tamatikon.AddComponent<Button>().onClick.AddListener(push.tamatikonpush);
            camera.gameObject.AddComponent<PelroRex.Town.PostEffect>().wipeCircle = new Material { name = "WipeCircle" };
            Obj("UICamera", null, true, typeof(Transform), typeof(UIcamera));
            camera.gameObject.AddComponent<MainCamera_town>().mainCamera = camera;
            main.cb = cb;
        }

        /// <summary>The guest gate: GestGateMain with GateView (its open and close objects, three buttons, the character).</summary>
        static void GestGate()
        {
            MainCamera();
            TestRegisterObject();
            GameObject canvas = Obj("GateCanvas");
            GestGateMain main = canvas.AddComponent<GestGateMain>();
            GateView view = Add<GateView>("GateView", canvas);
            foreach (string door in new[] { "openc1", "openc2", "closec1", "closec2" }) { Set(view, door, Obj(door, view.gameObject)); }
            Set(view, "btn1", Button("GateNo", view.gameObject, main.clickNo));
            Set(view, "btn2", Button("GateYes", view.gameObject, main.clickYes));
            Set(view, "btn3", Button("GateBack", view.gameObject, main.clickBack));
            Set(view, "charaBehaviour", Chara("GuestChara", view.gameObject));
            Set(main, "mview", view);
            Guest curtains = view.gameObject.AddComponent<Guest>();
            curtains.caren_r = Obj("CurtainRight", view.gameObject);
            curtains.caren_r.transform.localScale = new Vector3(-1, 1, 1);
            curtains.caren_l = Obj("CurtainLeft", view.gameObject);
            Obj("TouchMark", view.gameObject, true, typeof(RectTransform), typeof(global::ChTouch));
        }

        static T Part<T>(string name, GameObject parent, GameObject controller) where T : Component
        {
            T part = Add<T>(name, parent);
            Set(part, "controller", controller);
            return part;
        }

        /// <summary>
        /// MachiCon, the party show: Macicon_controller with its parts (curtain, phase, consultation,
        /// confession, countdown, cut-in, endings, commentary), the four tables, the eight
        /// participants and the bubbles and hearts it makes. The clips' animation events: the phase
        /// card shows its text (Phase.showAnimationText), the confession card ends (Kokuhaku.kokuhaku_end).
        /// </summary>
        static void MachiCon()
        {
            Camera camera = MainCamera();
            camera.gameObject.AddComponent<MainCamera>();
            camera.gameObject.AddComponent<global::PostEffect>().wipeCircle = new Material { name = "Wipe" };
            TestRegisterObject();
            GameObject stage = Obj("MachiCon");
            Macicon_controller show = stage.AddComponent<Macicon_controller>();

            Curtain curtain = Add<Curtain>("Curtain", stage);
            curtain.curtain = Obj("CurtainCloth", curtain.gameObject);
            show.carten_obj = curtain.gameObject;

            Phase phase = Part<Phase>("Phase", stage, stage);
            phase.count_sp = Sprites("phasecount", 3);
            phase.pt_star = Obj("Stars", phase.gameObject, true, typeof(Transform), typeof(ParticleSystem));
            phase.gObject = Obj("StarCenter", phase.gameObject);
            phase.count_obj = Image("PhaseCount", phase.gameObject).gameObject;
            phase.gameObject.AddComponent<Animation>();
            phase.gameObject.AddComponent<Animator>().AddEvent("phase", 1f, phase.showAnimationText);
            show.phase_obj = phase.gameObject;

            Soudan soudan = Part<Soudan>("Soudan", stage, stage);
            soudan.serifu = Text("Serifu", soudan.gameObject);
            soudan.lines = new[] { "すきな たべものは なあに？", "やすみの ひは なにを してる？", "どんな ひとが すき？" };
            show.soudan_obj = soudan.gameObject;

            PelroRex.MachiCon.Kokuhaku kokuhaku = Part<PelroRex.MachiCon.Kokuhaku>("Kokuhaku", stage, stage);
            kokuhaku.gameObject.AddComponent<Animator>().AddEvent("", 2f, kokuhaku.kokuhaku_end);
            show.kokuhaku_obj = kokuhaku.gameObject;

            Title title = Part<Title>("CountdownTitle", stage, stage);
            title.UIobj = Image("CountRing", title.gameObject);
            title.countimg = Image("CountNumber", title.gameObject);
            title.sprite = Sprites("count", 11);
            title.roop = true;
            title.gameObject.AddComponent<Animator>();
            show.title_obj = title.gameObject;

            show.cutinscript = Part<Cutin>("Cutin", stage, stage);
            show.cutin_obj = show.cutinscript.gameObject;
            show.koku_okscript = Part<Kokuhaku_Ok>("KokuhakuOk", stage, stage);
            Evend evend = Add<Evend>("Evend", stage);
            evend.couple = Text("Couple", evend.gameObject, "カップル せいりつ！").gameObject;
            evend.couple.SetActive(false);
            evend.closing = Text("Closing", evend.gameObject, "おしまい").gameObject;
            evend.closing.SetActive(false);
            show.evend_obj = evend.gameObject;
            show.jikkyou_obj = Text("Commentary", stage, "みーつパーク ぱーてぃ").gameObject;

            for (int i = 1; i <= 4; i++)
            {
                Set(show, "table" + i, Obj("Table" + i, stage, true, typeof(Transform)));
                foreach (string side in new[] { "m", "w" })
                {
                    Set(show, "ch" + i + "_" + side, Obj("Guest" + i + side, stage, true, typeof(Transform), typeof(SpriteRenderer), typeof(Animator)));
                }
            }
            show.f_name = Simulator.Prefab(Obj("NameBubble", null, true, typeof(Transform), typeof(SpriteRenderer)));
            show.f_hart = Simulator.Prefab(Obj("HeartBubble", null, true, typeof(Transform), typeof(SpriteRenderer)));
            show.f_cake = Simulator.Prefab(Obj("CakeBubble", null, true, typeof(Transform), typeof(SpriteRenderer)));
            show.loveobj = Simulator.Prefab(Obj("LoveHeart", null, true, typeof(Transform), typeof(SpriteRenderer)));
            show.lovept = Simulator.Prefab(Obj("LoveParticle", null, true, typeof(Transform), typeof(SpriteRenderer), typeof(ParticleSystem)));
        }

        /// <summary>Profile_town: another user's avatar, characters and names; close, exchange and propose.</summary>
        static void ProfileTown()
        {
            TestRegisterObject();
            GameObject canvas = Obj("ProfileCanvas");
            testprofilemain main = canvas.AddComponent<testprofilemain>();
            main.handler = canvas.AddComponent<GameEventHandler>();
            Set(main, "avatar", Avatar("ProfileAvatar", canvas));
            Set(main, "chara1", Chara("ProfileChara1", canvas));
            Set(main, "chara2", Chara("ProfileChara2", canvas));
            Set(main, "textcn", Text("CharaNames", canvas));
            Set(main, "textun", Text("UserName", canvas));
            Button("ProfileClose", canvas, main.onClickClose);
            Button("ProfileExchange", canvas, main.onClickProfileExchange);
            Button("ProfilePropose", canvas, main.onClickPropose);
        }

        /// <summary>
        /// Profile_exchange: ProfExcBehaviour with its camera, the four characters and the end text;
        /// EventController called by the exchange clip's events (walk, stop, glad, idle, end).
        /// </summary>
        static void ProfileExchange()
        {
            TestRegisterObject();
            Camera camera = Add<Camera>("ExchangeCamera");
            GameObject canvas = Obj("ExchangeCanvas");
            ProfExcBehaviour main = canvas.AddComponent<ProfExcBehaviour>();
            GameEventHandler handler = canvas.AddComponent<GameEventHandler>();
            PelroRex.Profile2.EventController events = canvas.AddComponent<PelroRex.Profile2.EventController>();
            Set(main, "mcamera", camera);
            Set(main, "handler", handler);
            Set(events, "handler", handler);
            foreach (string ch in new[] { "ch1_1", "ch1_2", "ch2_1", "ch2_2" })
            {
                CharaBehaviour chara = Chara("Exchange" + ch, canvas);
                Set(main, ch, chara);
                Set(events, ch, chara);
            }
            Set(main, "endText", Text("EndText", canvas));
            Animator clip = canvas.AddComponent<Animator>();
            clip.AddEvent("", 0.5f, () => events.PrintEvent("walk"));
            clip.AddEvent("", 3f, () => events.PrintEvent("stop"));
            clip.AddEvent("", 3.5f, () => events.PrintEvent("glad"));
            clip.AddEvent("", 5f, () => events.PrintEvent("idle"));
            clip.AddEvent("", 6f, () => events.PrintEvent("end"));
        }

        /// <summary>Propose: testproposemain with the proposal clip (5 s) and the clouds.</summary>
        static void Propose()
        {
            TestRegisterObject();
            GameObject canvas = Obj("ProposeCanvas");
            testproposemain main = canvas.AddComponent<testproposemain>();
            main.handler = canvas.AddComponent<GameEventHandler>();
            Animator anim = canvas.AddComponent<Animator>();
            anim.length = 5f;
            Set(main, "anim", anim);
            for (int i = 1; i <= 3; i++) { Obj("Cloud" + i, canvas, true, typeof(RectTransform), typeof(PelroRex.Propose.Cloud)).transform.position = new Vector3(-120 + i * 60, 30 + i * 10, 0); }
        }

        /// <summary>Achieves: SceneCore_Achievements with the list window prefab and its element prefab.</summary>
        static void Achieves()
        {
            TestRegisterObject();
            GameObject canvas = Obj("AchievesCanvas");
            PelroRex.Achieve.AchievementListElement element = Add<PelroRex.Achieve.AchievementListElement>("AchievementListElement", null);
            Set(element, "AchievementNameText", Text("AchievementName", element.gameObject));
            Set(element, "BGImage", element.gameObject.AddComponent<Image>());
            PelroRex.Achieve.AchievementListWindow window = Add<PelroRex.Achieve.AchievementListWindow>("AchievementListWindow", null);
            Set(window, "ElementPrefab", Simulator.Prefab(element.gameObject).GetComponent<PelroRex.Achieve.AchievementListElement>());
            Set(window, "ElementsParent", Obj("Elements", window.gameObject).transform);
            Button("WindowClose", window.gameObject, window.Close);
            Set(canvas.AddComponent<PelroRex.Achieve.SceneCore_Achievements>(), "AchievementListWindowPrefab", Simulator.Prefab(window.gameObject).GetComponent<PelroRex.Achieve.AchievementListWindow>());
        }

        /// <summary>Discover: SceneCore_GPS and TitleWindow with its search button.</summary>
        static void Discover()
        {
            TestRegisterObject();
            GameObject canvas = Obj("DiscoverCanvas");
            canvas.AddComponent<PelroRex.Discover.SceneCore_GPS>();
            PelroRex.Discover.TitleWindow window = Add<PelroRex.Discover.TitleWindow>("TitleWindow", canvas);
            Set(window, "SearchButton", Add<Button>("SearchButton", window.gameObject));
        }

        /// <summary>Setting: the settings top (Setting.View1) and the help pages (Setting.HelpView), buttons 1-4 opening them.</summary>
        static void Setting()
        {
            Camera camera = MainCamera();
            TestRegisterObject();
            GameObject canvas = Obj("SettingCanvas");
            GameObject top = Add<PelroRex.Setting.View1>("SettingTop", canvas).gameObject;
            PelroRex.Setting.HelpView help = WebViewer(Add<PelroRex.Setting.HelpView>("SettingHelp", canvas, false), camera);
            string[] titles = { "ヘルプ", "リンク", "おといあわせ", "りようきやく" };
            Set(help, "titles", titles.Select((t, i) => Text("HelpTitle" + (i + 1), help.gameObject, t).gameObject).ToArray());
            Button("HelpClose", help.gameObject, () => { help.gameObject.SetActive(false); top.SetActive(true); });
            for (int i = 1; i <= 4; i++)
            {
                int hid = i;
                // The help panel takes the place of the top panel, then shows its help.
                Button("HelpButton" + i, top, () => { top.SetActive(false); help.gameObject.SetActive(true); help.init(hid); });
            }
        }

        /// <summary>
        /// Test: TestMain with its register object (the driver connector and a real SoundManager, which TestMain uses),
        /// thumbnails, character, avatar and pet views, gotchi, item and reward views, the wait panel
        /// and the three inputs; its buttons.
        /// </summary>
        static void Test()
        {
            GameObject reg = TestRegisterObject(true);
            GameObject canvas = Obj("TestCanvas");
            PelroRex.Test.TestMain main = canvas.AddComponent<PelroRex.Test.TestMain>();
            Set(main, "register", reg);
            main.thumbs = new[] { Image("Thumb1", canvas), Image("Thumb2", canvas), Image("Thumb3", canvas) };
            main.charaimg = Chara("CharaImage", canvas).gameObject;
            main.avatarimg = Avatar("AvatarImage", canvas).gameObject;
            main.petimg = Pet("PetImage", canvas, true).gameObject;
            main.chara = Chara("TestChara", canvas).gameObject;
            main.avatar = Avatar("TestAvatar", canvas).gameObject;
            main.pet = Pet("TestPet", canvas, true).gameObject;
            GotchiBehaviour gotchi = Add<GotchiBehaviour>("GotchiView", canvas);
            gotchi.gameObject.AddComponent<Image>();
            Set(gotchi, "numImages", Enumerable.Range(1, 5).Select(i => Image("GotchiDigit" + i, gotchi.gameObject)).ToList());
            Set(gotchi, "numSprites", Sprites("num", 10).ToList());
            main.gotchiview = gotchi.gameObject;
            ItemBehaviour item = Add<ItemBehaviour>("ItemView", canvas);
            item.gameObject.AddComponent<Image>();
            Set(item, "itemImage", Image("ItemImage", item.gameObject));
            Set(item, "itemName", Text("ItemName", item.gameObject));
            main.itemview = item.gameObject;
            RewardBehaviour reward = Add<RewardBehaviour>("RewardView", canvas);
            reward.gameObject.AddComponent<Image>();
            Set(reward, "gotchiIcon", Sprite("gotchiIcon"));
            ItemBehaviour rewardItem = Add<ItemBehaviour>("RewardItem", reward.gameObject);
            rewardItem.gameObject.AddComponent<Image>();
            Set(rewardItem, "itemImage", Image("RewardItemImage", rewardItem.gameObject));
            Set(rewardItem, "itemName", Text("RewardItemName", rewardItem.gameObject));
            GotchiBehaviour rewardGotchi = Add<GotchiBehaviour>("RewardGotchi", reward.gameObject);
            rewardGotchi.gameObject.AddComponent<Image>();
            Set(rewardGotchi, "numImages", Enumerable.Range(1, 5).Select(i => Image("RewardDigit" + i, rewardGotchi.gameObject)).ToList());
            Set(rewardGotchi, "numSprites", Sprites("num", 10).ToList());
            Set(reward, "itemView", rewardItem.gameObject);
            Set(reward, "gotchiView", rewardGotchi.gameObject);
            main.rewardview = reward.gameObject;
            main.waitPanel = Panel("WaitPanel", canvas, true);
            main.idin1 = Add<InputField>("CharaInput", canvas);
            main.idin2 = Add<InputField>("AvatarInput", canvas);
            main.idin3 = Add<InputField>("PetInput", canvas);
            Button("ChangeChara", canvas, main.changechara);
            Button("ChangePet", canvas, main.changepet);
            Button("ChangeAvatar", canvas, main.changeavatar);
            Button("PlaySe", canvas, () => main.playse(11));
            Button("PlayJingle", canvas, () => main.playjingle(1));
            foreach (string label in new[] { "idle", "walk", "glad1" })
            {
                Button("Chara_" + label, canvas, () => main.changeLabel(label));
                Button("Pet_" + label, canvas, () => main.changePetLabel(label));
            }
            Button("Play", canvas, () => main.playpause(1));
            Button("Pause", canvas, () => main.playpause(0));
        }

        /// <summary>The avatar test scene: AvatarTestMain with its atlas, and an avatar sized by ResizeByPixel.</summary>
        static void AvatarTest()
        {
            MainCamera();
            Add<AvatarTestMain>("AvatarTestMain").atlas = new UnityEngine.U2D.SpriteAtlas { name = "avatar" };
            ResizeByPixel resize = Add<ResizeByPixel>("PixelAvatar");
            resize.pixelSize = 4;
        }

        /// <summary>
        /// The BLE sample screen: AppControllerBehaviour with its list panel, the row prefab
        /// (AppControllerBehaviour and a title), texts, the objects it finds by name, and the
        /// activity indicator.
        /// </summary>
        static void BLESample()
        {
            GameObject canvas = Obj("AppController");
            AppControllerBehaviour app = canvas.AddComponent<AppControllerBehaviour>();
            app.searchBleDevicesListResult = Panel("SearchResult", canvas, true);
            app.searchBleDevicesButton = Add<Button>("Search Button", canvas).gameObject;
            app.infoMessage = Text("Info Message", canvas).gameObject;
            app.uploadMessage = Text("Upload Message", canvas).gameObject;
            app.statusMessage = Text("Status Message", canvas).gameObject;
            app.progressMessage = Text("Progress Message", canvas).gameObject;
            app.buttonsPanel = Panel("Buttons Panel", app.searchBleDevicesListResult, true);
            GameObject row = Obj("Device Button");
            AppControllerBehaviour rowApp = row.AddComponent<AppControllerBehaviour>();
            rowApp.buttonTitle = Text("Device Title", row).gameObject;
            row.AddComponent<Button>().onClick.AddListener(rowApp.ExecuteBleDevicesListButtonAction);
            app.buttonPrefab = Simulator.Prefab(row);
            Add<InputField>("InputField", canvas);
            foreach (string name in new[] { "PlaySpeech Button", "ReadData Button", "File Button", "SPI Button", "EEPROM Button" }) { Add<Button>(name, canvas); }
            Text("File Path", canvas);
            Image("Activity Indicator", canvas).gameObject.AddComponent<ActivityIndicatorUIBehavior>().animationSprites = Sprites("activity", 8);
        }

        /// <summary>Home: the web view panel (Home.View1) and what it references.</summary>
        static void Home()
        {
            Camera camera = MainCamera();
            TestRegisterObject();
            GameObject canvas = Obj("HomeCanvas");
            PelroRex.Home.View1 view = WebViewer(Add<PelroRex.Home.View1>("HomeWebView", canvas), camera);
            Set(view, "titles", new[] { Panel("NewsTitle", view.gameObject), Panel("BbsTitle", view.gameObject), Panel("HelpTitle", view.gameObject) });
            Set(view, "buttons", new[] { Panel("HomeButton", view.gameObject), Panel("BackButton", view.gameObject) });
            global::Notification notice = Add<global::Notification>("InfoNotice", canvas);
            notice.window = Obj("InfoWindow", notice.gameObject);
            ((RectTransform)notice.window.transform).sizeDelta = new Vector2(600, 120);
            notice.textobj = Text("InfoNoticeText", notice.window, "おしらせ").gameObject;
            notice.img = notice.gameObject.AddComponent<Image>();
            notice._on = Sprite("notice_on");
            notice._off = Sprite("notice_off");
        }

        static GameObject LoadingCover(string name, GameObject parent)
        {
            GameObject cover = Obj(name, parent, false);
            ApplitchBehaviour applitch = Add<ApplitchBehaviour>("Applitch", cover);
            GameObject[] clips = new GameObject[4];
            string[] labels = { "idle", "walk", "jump", "guide" };
            for (int i = 0; i < clips.Length; i++) { clips[i] = Obj(labels[i], applitch.gameObject, false); }
            Set(applitch, "mcList", clips);
            Set(cover.AddComponent<LoadingBehaviour>(), "applitch", applitch);
            return cover;
        }

        static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

        /// <summary>
        /// The object named Register, tagged GameController, holding the app's managers: Register
        /// with the debug window, ViewManager with its loading covers and error screen,
        /// ConnectManager, the API client and SoundManager.
        /// </summary>
        public static GameObject RegisterObject()
        {
            GameObject reg = Obj("Register");
            reg.tag = "GameController";
            GameObject syserr = Obj("SystemError", reg, false);
            SystemErrorBehaviour err = syserr.AddComponent<SystemErrorBehaviour>();
            Set(err, "logos", new[] { Obj("ErrorLogo", syserr), Obj("NoConnectLogo", syserr), Obj("MaintenanceLogo", syserr) });
            Set(err, "message", Text("ErrorMessage", syserr));
            Button("RebootButton", syserr, err.clickReboot);

            ViewManager vm = reg.AddComponent<ViewManager>();
            Set(vm, "loading1", LoadingCover("Loading1", reg));
            Set(vm, "loading2", LoadingCover("Loading2", reg));
            Set(vm, "syserr", syserr);

            MixTimer timer = Add<MixTimer>("MixTimer", reg, false);
            timer.minCount = Image("MinCount", timer.gameObject).gameObject;
            timer.minList = Sprites("min", 6);
            ConnectManager cm = reg.AddComponent<ConnectManager>();
            cm.viewm = vm;
            Set(cm, "mixTimer", timer);
            reg.AddComponent<ApiExecutor>();
            BLEManager ble = reg.AddComponent<BLEManager>();
            ble.childprefab = Simulator.Prefab(Obj("BLEReadChild", null, true, typeof(Transform), typeof(BLEReadChild)));

            Sound(reg);
            Set(reg.AddComponent<Register>(), "debugobject", DebugWindow(reg));
            return reg;
        }

        /// <summary>SoundManager with its mixers, sources and preset clips.</summary>
        static SoundManager Sound(GameObject reg)
        {
            SoundManager sm = reg.AddComponent<SoundManager>();
            Set(sm, "mixer", new AudioMixer { name = "Master" });
            Set(sm, "mixer_sub", new AudioMixer { name = "Sub" });
            Set(sm, "snapshots", new[] { new AudioMixerSnapshot { name = "Normal" }, new AudioMixerSnapshot { name = "Jingle" } });
            sm.se_source = Add<AudioSource>("SeSource", reg);
            sm.bgm_source = Add<AudioSource>("BgmSource", reg);
            sm.jin_source = Add<AudioSource>("JingleSource", reg);
            sm.prisetSe = new List<AudioClip> { Clip("se11", 0.3f) };
            sm.prisetBgm = new List<AudioClip> { Clip("bgm01", 60f) };
            return sm;
        }
    }
}
