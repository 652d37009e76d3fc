// The first scene, "MainUI": the main menu as the editor's scene holds it, built in code. Every
// object the menu scripts reach is created here with its fields set, and every button is wired to
// the handler the scene calls. Art and sounds are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    static class MainMenuScene
    {
        /// <summary>
        /// Builds the menu under one canvas sized to the current screen. The panel builders run
        /// first and return their scripts, so the UIManager made after them can be handed each one.
        /// The main panel, the loading cover and the debug overlays come last.
        /// </summary>
        public static void Create(string sceneName)
        {
            Transform canvas = Ui("Canvas", null, true, Screen.width, Screen.height).transform;

            // The payment SDKs, kept across loads by SDKManager itself.
            GameObject sdkGo = Obj("SDKManager");
            // NoSDK and SDK360 are children of the SDKManager object, so they move and live with
            // it. SDKManager reaches both through the two fields set just below.
            GameObject noSdk = Obj("NoSDK", sdkGo.transform);
            noSdk.AddComponent<NoSDK>();
            GameObject sdk360 = Obj("SDK360", sdkGo.transform);
            sdk360.AddComponent<SDK360>();
            SDKManager sdkManager = sdkGo.AddComponent<SDKManager>();
            Set(sdkManager, "noSDK_Go", noSdk);
            Set(sdkManager, "sdk360_Go", sdk360);

            MusicManager music = Sounds(Obj("MusicManager"));

            // The tooltip is built before InformUI because MakeInform takes it as an argument and
            // stores it in InformUI's tooltip field.
            Tooltip tooltip = MakeTooltip("Tooltip", canvas);
            InformUI inform = MakeInform(canvas, tooltip);
            ShopManager shop = MakeShop(canvas);
            LevelSelectManager levelSelect = MakeLevelSelect(canvas);
            GiftBagManager giftBag = MakeGiftBag(canvas);
            BackpackManager backpack = MakeBackpack(canvas);
            HealthPanel health = MakeHealthPanel(canvas);
            PageIndex pageIndex = MakePageIndex(canvas);

            // The diamond count label sits directly on the canvas, not inside any panel, and is
            // later handed to UIManager as DiamondText.
            Text diamondText = Label("DiamondText", canvas);
            // These handlers read UIManager.Instance when clicked, not when wired. That is why
            // they can be attached here, before the UIManager object is created a few lines below.
            Btn("DiamondAddBtn", canvas, () => UIManager.Instance.OpenShopDiamondUI());
            Btn("ShopBtn", canvas, () => UIManager.Instance.OpenShopUI());
            Btn("BackpackBtn", canvas, () => UIManager.Instance.OpenBackpackUI());
            Btn("HealthBtn", canvas, () => UIManager.Instance.OpenHealthPanelUI());

            // UIManager is given every panel script built above, plus the page index object. The
            // top-bar buttons and the discount buttons reach the panels only through this
            // instance.
            UIManager ui = Obj("UIManager").AddComponent<UIManager>();
            ui.ShopManagerInstance = shop;
            ui.InformUIInstance = inform;
            ui.LevelSelectManagerInstance = levelSelect;
            ui.GiftBagManagerInstance = giftBag;
            ui.BackpackManagerInstance = backpack;
            ui.HealthPanelInstance = health;
            ui.DiamondText = diamondText;
            Set(ui, "pageIndexGo", pageIndex.gameObject);

            Timer timer = Obj("Timer").AddComponent<Timer>();
            // The timer's text is a label placed directly on the canvas.
            Set(timer, "timerText", Label("TimerText", canvas));

            MakeMainPanel(canvas);

            // The loading cover is added to the canvas after every panel and the main panel, so it
            // comes last in the canvas's child order. needDestroyObjList starts as an empty list,
            // and the loading image starts hidden.
            GameObject loading = Obj("LoadingForMainUI", canvas);
            LoadingForMainUI loadingUi = loading.AddComponent<LoadingForMainUI>();
            Set(loadingUi, "needDestroyObjList", new List<GameObject>());
            Set(loadingUi, "loadingImg", Img("LoadingImg", loading.transform, false));
            Set(loadingUi, "root", Label("LoadingLabel", loading.transform, "loading").transform);

            // Debug overlays: the FPS label and the frame-time toolbar.
            Obj("ShowFPS").AddComponent<ShowFPS>();
            // The frame-time toolbar is a UI object under a separate root object, placed 900 units
            // above that root's origin.
            GameObject toolBarGo = Obj("GameToolBar");
            Transform bar = Ui("ToolBar", toolBarGo.transform).transform;
            bar.localPosition = new Vector3(0, 900, 0);
            GameToolBar toolBar = toolBarGo.AddComponent<GameToolBar>();
            toolBar.toolBar = bar;
            toolBar.frameText = Label("FrameText", bar);
            toolBar.fixedText = Label("FixedText", bar);
            toolBar.maxText = Label("MaxText", bar);
            toolBar.minText = Label("MinText", bar);
        }

        /// <summary>A MusicManager with its audio source and one placeholder clip of each kind.</summary>
        public static MusicManager Sounds(GameObject go)
        {
            // The AudioSource is added first, so it is already on the object when MusicManager is
            // attached.
            go.AddComponent<AudioSource>();
            MusicManager m = go.AddComponent<MusicManager>();
            // Each array gets placeholder clips, one of each kind except the button sounds:
            // Clips("click", 3) fills buttonAudioArray with three clips.
            Set(m, "backgroundAudioArray", Clips("bgm", 1));
            Set(m, "buttonAudioArray", Clips("click", 3));
            Set(m, "winAudioArray", Clips("win", 1));
            Set(m, "winAudioBase", new AudioClip("winBase"));
            Set(m, "failAudioArray", Clips("fail", 1));
            Set(m, "failAudioBase", new AudioClip("failBase"));
            Set(m, "bonusBallAudio", new AudioClip("bonusBall"));
            // These three fields are lists, so each clip array is copied into a new
            // List<AudioClip>.
            Set(m, "throwBallAudioList", new List<AudioClip>(Clips("throw", 1)));
            Set(m, "ballHitAudioList", new List<AudioClip>(Clips("hit", 1)));
            Set(m, "ballHitMetalAudioList", new List<AudioClip>(Clips("hitMetal", 1)));
            return m;
        }

        /// <summary>
        /// The name prefixes every child: "Tooltip" gives TooltipPanel, TooltipImg and TooltipText.
        /// The panel starts hidden, and the image and its text sit inside it, so hiding the panel
        /// hides both.
        /// </summary>
        public static Tooltip MakeTooltip(string name, Transform canvas)
        {
            GameObject go = Ui(name, canvas);
            GameObject panel = Ui(name + "Panel", go.transform, false);
            Image img = Img(name + "Img", panel.transform);
            Tooltip t = go.AddComponent<Tooltip>();
            Set(t, "infoHintPanel", panel);
            Set(t, "infoHintImg", img);
            Set(t, "infoText", Label(name + "Text", img.transform));
            return t;
        }

        /// <summary>
        /// Builds a yes/no/close dialog. BuyPanel starts hidden, and its content BuyPanelTs starts
        /// at zero scale, so nothing shows until that scale is raised, even with the panel on. The
        /// three buttons get no click handler here; InformUI only receives them through its fields.
        /// </summary>
        static InformUI MakeInform(Transform canvas, Tooltip tooltip)
        {
            GameObject go = Ui("InformUI", canvas);
            GameObject panel = Ui("BuyPanel", go.transform, false);
            GameObject ts = Ui("BuyPanelTs", panel.transform);
            ts.transform.localScale = Vector3.zero;
            InformUI inform = go.AddComponent<InformUI>();
            Set(inform, "buyPanel", panel);
            Set(inform, "buyPanelTs", ts);
            Set(inform, "contentText", Label("BuyContentText", ts.transform));
            Set(inform, "yesBtn", Btn("BuyYesBtn", ts.transform, null));
            Set(inform, "noBtn", Btn("BuyNoBtn", ts.transform, null));
            Set(inform, "exitBtn", Btn("BuyExitBtn", ts.transform, null));
            Set(inform, "tooltip", tooltip);
            return inform;
        }

        /// <summary>
        /// The mask and shop body both start hidden. The body starts 1150 units above the canvas
        /// centre, the same offset as the level-select and backpack roots; the gift and health
        /// panels use 1100.
        /// </summary>
        static ShopManager MakeShop(Transform canvas)
        {
            GameObject go = Ui("ShopManager", canvas);
            GameObject mask = Ui("ShopMask", go.transform, false);
            GameObject shopObj = Ui("Shop", go.transform, false);
            shopObj.transform.localPosition = new Vector3(0, 1150, 0);
            ShopManager shop = go.AddComponent<ShopManager>();
            shop.ShopObj = shopObj;
            shop.MaskObj = mask;
            Btn("ShopCloseBtn", shopObj.transform, () => shop.CloseShopPanel());
            Set(shop, "diamondCountText", Label("ShopDiamondText", shopObj.transform, "0"));

            // tabs, open and contents are matched by index, so the order gift, prop, diamond must
            // agree across all three. For i = 0, cap is "Gift": the objects are GiftTab,
            // GiftTabBtn, GiftTabOn and GiftTabOff, and the fields written are giftObj, giftBtn,
            // giftOn and giftOff.
            string[] tabs = { "gift", "prop", "diamond" };
            UnityEngine.Events.UnityAction[] open = { () => shop.OpenGiftPanel(), () => shop.OpenPropPanel(), () => shop.OpenDiamondPanel() };
            GameObject[] contents = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                string cap = char.ToUpper(tabs[i][0]) + tabs[i].Substring(1);
                contents[i] = Ui(cap + "Tab", shopObj.transform, false);
                Set(shop, tabs[i] + "Obj", contents[i]);
                Button tab = Btn(cap + "TabBtn", shopObj.transform, open[i]);
                Set(shop, tabs[i] + "Btn", tab);
                // Every tab starts with its On image hidden and its Off image shown, and every tab
                // content starts hidden. So no tab looks selected until ShopManager opens one.
                Set(shop, tabs[i] + "On", Img(cap + "TabOn", tab.transform, false));
                Set(shop, tabs[i] + "Off", Img(cap + "TabOff", tab.transform));
            }

            // Gift items go under contents[0], the gift tab. The object name repeats the word:
            // GiftType.GiftOne gives "GiftGiftOne", and its button is "GiftOneBuyBtn". Each lambda
            // captures the gi of its own pass, so every button calls its own item.
            GiftType[] gifts = { GiftType.GiftOne, GiftType.GiftTwo, GiftType.GiftThree };
            foreach (GiftType g in gifts)
            {
                GameObject item = Ui("Gift" + g, contents[0].transform);
                GiftItem gi = item.AddComponent<GiftItem>();
                Set(gi, "giftType", g);
                Btn(g + "BuyBtn", item.transform, () => gi.GiftBuyOnClick());
            }
            // This discount button in the gift tab opens the same UIManager dialog as the gift
            // panel's DiscountBuyBtn.
            Btn("ShopDiscountBtn", contents[0].transform, () => UIManager.Instance.OpenDiscountGiftBagBuyInformUI());

            // Prop items go under contents[1]. Each price label starts with the text "30", as the
            // level-select prop prices do, and the props come in the same BonusBall, PowerBall,
            // BigBall order.
            BackpackGoodsType[] props = { BackpackGoodsType.BonusBall, BackpackGoodsType.PowerBall, BackpackGoodsType.BigBall };
            foreach (BackpackGoodsType p in props)
            {
                GameObject item = Ui("Prop" + p, contents[1].transform);
                PropItem pi = item.AddComponent<PropItem>();
                Set(pi, "type", p);
                Set(pi, "countText", Label(p + "Price", item.transform, "30"));
                Btn(p + "BuyBtn", item.transform, () => pi.PropBuyOnClick());
            }

            // Four diamond packs go under contents[2]. Unlike the props, they get no price label
            // here.
            DiamondType[] diamonds = { DiamondType.DiamondTypeOne, DiamondType.DiamondTypeTwo, DiamondType.DiamondTypeThree, DiamondType.DiamondTypeFour };
            foreach (DiamondType d in diamonds)
            {
                GameObject item = Ui("Diamond" + d, contents[2].transform);
                DiamondItem di = item.AddComponent<DiamondItem>();
                Set(di, "type", d);
                Btn(d + "BuyBtn", item.transform, () => di.DiamondBuyOnClick());
            }
            return shop;
        }

        /// <summary>The level-select panel with its three pre-level props; shared with the level scene.</summary>
        public static LevelSelectManager MakeLevelSelect(Transform canvas)
        {
            // Mask and root start hidden, and the help page and its mask start hidden inside the
            // root. The root uses the same 1150 offset as the shop.
            GameObject go = Ui("LevelSelectManager", canvas);
            GameObject mask = Ui("LevelSelectMask", go.transform, false);
            GameObject root = Ui("LevelSelect", go.transform, false);
            root.transform.localPosition = new Vector3(0, 1150, 0);
            GameObject help = Ui("HelpInfo", root.transform, false);
            GameObject helpMask = Ui("HelpInfoMask", root.transform, false);
            LevelSelectManager m = go.AddComponent<LevelSelectManager>();
            Set(m, "maskGO", mask);
            Set(m, "levelSelectRootGO", root);
            Set(m, "helpInfo", help);
            Set(m, "helpInfoMask", helpMask);
            Set(m, "stageText", Label("SelectStageText", root.transform));
            Set(m, "levelText", Label("SelectLevelText", root.transform));
            List<LevelPropSelectItem> items = new List<LevelPropSelectItem>();
            // Builds the three prop selectors in the shop's order; levelPropSelectItemList keeps
            // that order. For PowerBall: SelectPowerBall holds a hidden SelectedPowerBall, a
            // hidden empty LockPowerBall label, and a DiamondIconPowerBall image whose child
            // PricePowerBall reads "30".
            foreach (BackpackGoodsType p in new[] { BackpackGoodsType.BonusBall, BackpackGoodsType.PowerBall, BackpackGoodsType.BigBall })
            {
                GameObject itemGo = Ui("Select" + p, root.transform);
                LevelPropSelectItem item = itemGo.AddComponent<LevelPropSelectItem>();
                item.TypeOfLevelProp = p;
                Set(item, "selectedImg", Img("Selected" + p, itemGo.transform, false));
                Set(item, "lockText", Label("Lock" + p, itemGo.transform, "", false));
                Image diamond = Img("DiamondIcon" + p, itemGo.transform);
                Set(item, "diamondImg", diamond);
                item.DiamondCountText = Label("Price" + p, diamond.transform, "30");
                // item is declared inside the loop, so each select button calls its own item.
                Btn("PropSelect" + p, itemGo.transform, () => item.SelectOnClick());
                items.Add(item);
            }
            Set(m, "levelPropSelectItemList", items);
            // HelpCloseBtn sits inside the help page, so it can only be reached while that page is
            // shown. The other three buttons are on the root.
            Btn("StartBtn", root.transform, () => m.StarGame());
            Btn("LevelSelectCloseBtn", root.transform, () => m.CloseLevelSelectUI());
            Btn("HelpBtn", root.transform, () => m.OpenHelpInfo());
            Btn("HelpCloseBtn", help.transform, () => m.CloseHelpInfo());
            return m;
        }

        static GiftBagManager MakeGiftBag(Transform canvas)
        {
            // A hidden panel 1100 units up, behind a hidden mask, with only a discount-buy button
            // and a close button.
            GameObject go = Ui("GiftBagManager", canvas);
            GameObject mask = Ui("GiftMask", go.transform, false);
            GameObject root = Ui("GiftPanel", go.transform, false);
            root.transform.localPosition = new Vector3(0, 1100, 0);
            GiftBagManager m = go.AddComponent<GiftBagManager>();
            Set(m, "maskGO", mask);
            Set(m, "giftPanelRootGO", root);
            Btn("DiscountBuyBtn", root.transform, () => UIManager.Instance.OpenDiscountGiftBagBuyInformUI());
            Btn("GiftPanelCloseBtn", root.transform, () => m.CloseGiftPanel());
            return m;
        }

        static BackpackManager MakeBackpack(Transform canvas)
        {
            GameObject go = Ui("BackpackManager", canvas);
            GameObject mask = Ui("BackpackMask", go.transform, false);
            GameObject root = Ui("Backpack", go.transform, false);
            root.transform.localPosition = new Vector3(0, 1150, 0);
            // The grid layout group is handed to BackpackManager as group, and the cell from
            // BackpackCell as backpackItem. The hint image, with its text inside, starts hidden.
            GridLayoutGroup grid = Ui("Grid", root.transform).AddComponent<GridLayoutGroup>();
            Image hint = Img("HintImg", root.transform, false);
            BackpackManager m = go.AddComponent<BackpackManager>();
            Set(m, "maskGO", mask);
            Set(m, "backpackRootGO", root);
            Set(m, "group", grid);
            Set(m, "hintImg", hint);
            Set(m, "hintText", Label("HintText", hint.transform));
            Set(m, "backpackItem", BackpackCell());
            Btn("BackpackCloseBtn", root.transform, () => m.CloseBackpackUI());
            // BackpackShopBtn calls OpenPropUI on the backpack manager itself, not through
            // UIManager.
            Btn("BackpackShopBtn", root.transform, () => m.OpenPropUI());
            return m;
        }

        /// <summary>The backpack cell prefab: a button with one icon per item type, a count badge, a use button and a highlight.</summary>
        static BackpackItem BackpackCell()
        {
            // The cell is built inside Simulation.CreateAsset with no parent, so it stands apart
            // from the canvas rather than being one of its children.
            GameObject cell = Simulation.CreateAsset(() =>
            {
                GameObject go = Ui("item", null);
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                List<Image> icons = new List<Image>();
                // Makes one hidden icon per BackpackGoodsType value from 0 up to
                // BackpackGoodsTypeCount, so iconList[n] belongs to the type whose value is n.
                // With a count of 3, icons 0, 1 and 2 are made. This pairing holds only while the
                // enum's values run 0, 1, 2… with the count last.
                for (int i = 0; i < (int)BackpackGoodsType.BackpackGoodsTypeCount; i++) icons.Add(Img("Icon" + (BackpackGoodsType)i, go.transform, false));
                GameObject badge = Ui("CountBadge", go.transform, false);
                // The count badge, the use button and the highlight start hidden. The cell's own
                // Image and Button are its face.
                Button use = Btn("UseBtn", go.transform, null, false);
                BackpackItem item = go.AddComponent<BackpackItem>();
                Set(item, "iconList", icons);
                Set(item, "propCount", Label("PropCount", badge.transform));
                Set(item, "useBtn", use);
                Set(item, "selectedImg", Img("SelectedImg", go.transform, false));
                return go;
            });
            // The caller gets the BackpackItem script on the cell, which is the type the
            // backpackItem field holds.
            return cell.GetComponent<BackpackItem>();
        }

        static HealthPanel MakeHealthPanel(Transform canvas)
        {
            GameObject go = Ui("HealthPanel", canvas);
            GameObject mask = Ui("HealthMask", go.transform, false);
            GameObject root = Ui("HealthPanelRoot", go.transform, false);
            root.transform.localPosition = new Vector3(0, 1100, 0);
            HealthPanel h = go.AddComponent<HealthPanel>();
            // Health is a stamina label on the canvas itself, outside the hidden panel. Health1 is
            // the one inside the panel.
            h.Health = Label("StaminaText", canvas);
            h.Health1 = Label("PanelStaminaText", root.transform);
            h.bg1 = Ui("NotFullBg", root.transform).transform;
            h.bg2 = Ui("FullBg", root.transform).transform;
            h.Mask = mask;
            Set(h, "healthPanelRootGO", root);
            UnityEngine.Events.UnityAction[] buys = { () => h.BuyItem1(), () => h.BuyItem2(), () => h.BuyItem3() };
            UnityEngine.Events.UnityAction[] uses = { () => h.UseItem1(), () => h.UseItem2(), () => h.UseItem3() };
            Transform[] slots = new Transform[6];
            // Each pass makes a buy button and a hidden use button, and hangs an ItemBadge with a
            // count label under the use button. The labels go to discount1 to discount3. buys and
            // uses are indexed by i, so pass 1 pairs BuyItem2 with UseItem2.
            for (int i = 0; i < 3; i++)
            {
                slots[i * 2] = Btn("BuyItem" + (i + 1), root.transform, buys[i]).transform;
                slots[i * 2 + 1] = Btn("UseItem" + (i + 1), root.transform, uses[i], false).transform;
                Text count = Label("ItemCount" + (i + 1), Ui("ItemBadge" + (i + 1), slots[i * 2 + 1]).transform);
                Set(h, "discount" + (i + 1), count);
            }
            // slots alternates buy and use: slots[0] is BuyItem1, slots[1] UseItem1, slots[2]
            // BuyItem2. So buy1 to buy6 receive BuyItem1, UseItem1, BuyItem2, UseItem2, BuyItem3
            // and UseItem3, in that order.
            h.buy1 = slots[0]; h.buy2 = slots[1]; h.buy3 = slots[2]; h.buy4 = slots[3]; h.buy5 = slots[4]; h.buy6 = slots[5];
            // RefillBtn calls DiamondBuy. It and the close button both sit on the hidden root.
            Btn("RefillBtn", root.transform, () => h.DiamondBuy());
            Btn("HealthCloseBtn", root.transform, () => h.CloseHealthPanel());
            return h;
        }

        static PageIndex MakePageIndex(Transform canvas)
        {
            // Each of the three page dots is a hidden selected image plus a shown unselected one,
            // so no page looks current at first. pageIndexList keeps the dots in page order.
            GameObject go = Ui("PageIndex", canvas);
            GameObject root = Ui("PageIndexRoot", go.transform, false);
            PageIndex p = go.AddComponent<PageIndex>();
            List<PageIndex.PageIndexItem> items = new List<PageIndex.PageIndexItem>();
            for (int i = 0; i < 3; i++)
            {
                items.Add(new PageIndex.PageIndexItem
                {
                    SelectedImg = Img("Page" + (i + 1) + "Selected", root.transform, false),
                    NoSelectedImg = Img("Page" + (i + 1) + "NoSelected", root.transform),
                });
            }
            Set(p, "root", root);
            Set(p, "pageIndexList", items);
            // The four buttons map one to one onto Home and the three stage pages. All of them sit
            // under the hidden PageIndexRoot.
            Btn("PageHomeBtn", root.transform, () => p.HomeUI());
            Btn("PageStage1Btn", root.transform, () => p.SectionCardPanel1());
            Btn("PageStage2Btn", root.transform, () => p.SectionCardPanel2());
            Btn("PageStage3Btn", root.transform, () => p.SectionCardPanel3());
            return p;
        }

        /// <summary>A button that moves the main panel to a page through LButton, as the menu's buttons do.</summary>
        static void NavButton(string name, Transform parent, UIPanelType type)
        {
            // The Button gets no click handler here. LButton receives the target page through type
            // and a delegate to its own GotoPanel through edList, so the page switch runs through
            // LButton.
            GameObject go = Btn(name, parent, null).gameObject;
            LButton lb = go.AddComponent<LButton>();
            lb.type = type;
            lb.edList.Add(new EventDelegate(lb.GotoPanel));
        }

        /// <summary>The sliding main panel: settings, home, three stage cards and three level lists, and the modules each page shows.</summary>
        static void MakeMainPanel(Transform canvas)
        {
            // The eight modules are children of the canvas, not the panel, so they do not move
            // with it. Only Module0 to Module2 start shown.
            GameObject panel = Ui("MainPanel", canvas);
            List<GameObject> modules = new List<GameObject>();
            // The scene opens on Home, which shows the first three modules.
            for (int i = 0; i < 8; i++) modules.Add(Ui("Module" + i, canvas, i < 3));

            // Pages are added to the panel in this order: SettingPage, HomePage, then each stage's
            // card followed by its level list.
            GameObject settings = Ui("SettingPage", panel.transform);
            SettingPanel sp = settings.AddComponent<SettingPanel>();
            sp.Music = Img("MusicIcon", settings.transform);
            sp.MusicEffect = Img("BGMusicIcon", settings.transform);
            sp.MusicOn = new Sprite { name = "MusicOn" };
            sp.MusicOff = new Sprite { name = "MusicOff" };
            sp.MusicEffectOn = new Sprite { name = "BGMusicOn" };
            sp.MusicEffectOff = new Sprite { name = "BGMusicOff" };
            sp.TotalScores = Label("TotalScores", settings.transform);
            sp.TotalStars = Label("TotalStars", settings.transform);
            Btn("MuteBtn", settings.transform, () => sp.Mute());
            Btn("BGAudioBtn", settings.transform, () => sp.BGAudio());
            NavButton("SettingHomeBtn", settings.transform, UIPanelType.HomeUI);

            GameObject home = Ui("HomePage", panel.transform);
            // SettingBtn goes to the settings page and PlayBtn to the first stage card, both
            // through NavButton. giftBtn is kept so MainUI can receive it.
            NavButton("SettingBtn", home.transform, UIPanelType.SettingUI);
            NavButton("PlayBtn", home.transform, UIPanelType.StageOne);
            Button giftBtn = Btn("GiftBtn", home.transform, () => UIManager.Instance.OpenGiftBagUI());

            List<SectionCardPanel> cards = new List<SectionCardPanel>();
            List<GameObject> lists = new List<GameObject>();
            List<LevelItemInit> inits = new List<LevelItemInit>();
            Image[] stageLocks = new Image[3];
            // Each pass builds stage s's card and level list together. cards, lists, inits and
            // stageLocks each gain one entry per pass, at index s - 1.
            for (int s = 1; s <= 3; s++)
            {
                GameObject cardGo = Ui("Stage" + s + "Card", panel.transform);
                SectionCardPanel card = cardGo.AddComponent<SectionCardPanel>();
                card.CurrentStage = s;
                // The endless button gets no handler, and its open and locked images both start
                // shown. Of the two endless groups below, the open one starts hidden and the
                // locked one shown, so endless mode looks locked at first.
                card.Btn = Btn("EndlessBtn" + s, cardGo.transform, null);
                card.UnlockImgForBtn = Img("EndlessOpenImg" + s, cardGo.transform);
                card.LockImgFroBtn = Img("EndlessLockImg" + s, cardGo.transform);
                card.CurrentStageLockImg = Img("Stage" + s + "Lock", cardGo.transform, false);
                card.CurrentStageTotalScoresText = Label("Stage" + s + "Score", cardGo.transform);
                card.CurrentStageTotalStarsText = Label("Stage" + s + "Stars", cardGo.transform);
                card.EndlessModeUnlockObj = Ui("Endless" + s + "Open", cardGo.transform, false);
                // The record label lives under the open group, and the two star labels under the
                // locked group, so each label is seen only while its group is.
                card.CurrentStageHighestRecordText = Label("Stage" + s + "Record", card.EndlessModeUnlockObj.transform);
                card.EndlessModeLockObj = Ui("Endless" + s + "Locked", cardGo.transform);
                card.CurrentStageNeedStarsText = Label("Stage" + s + "EndlessStars", card.EndlessModeLockObj.transform);
                card.CurrentStageStarsText = Label("Stage" + s + "StarsNeeded", card.EndlessModeLockObj.transform);
                Btn("UnlockEndlessBtn" + s, card.EndlessModeLockObj.transform, () => card.UnLockEndless());
                // UnlockStageBtn is a child of the hidden stage lock image, so it shows only when
                // that image does.
                Btn("UnlockStageBtn" + s, card.CurrentStageLockImg.transform, () => card.UnLockLevel());
                // The target page is counted from StageOneLevels: s = 3 gives StageOneLevels + 2.
                // This, and StageOne + (s - 1) for the back button, needs the three stage values
                // and the three level-list values to be consecutive in UIPanelType.
                NavButton("Stage" + s + "LevelsBtn", cardGo.transform, UIPanelType.StageOneLevels + (s - 1));
                // SectionLock is a second lock image per card. It starts shown and is handed to
                // MainUI as lockSectinImg1 to lockSectinImg3.
                stageLocks[s - 1] = Img("SectionLock" + s, cardGo.transform);
                cards.Add(card);

                GameObject listGo = Ui("Stage" + s + "Levels", panel.transform);
                NavButton("Stage" + s + "BackBtn", listGo.transform, UIPanelType.StageOne + (s - 1));
                List<SectionCard> levelCards = new List<SectionCard>();
                // Twenty level cards per stage, named by stage and level: stage 2, level 7 is
                // "Level2-7". The click listener is added straight to the Button and captures that
                // card's own sc.
                for (int l = 1; l <= 20; l++)
                {
                    GameObject lc = Ui("Level" + s + "-" + l, listGo.transform);
                    lc.AddComponent<Image>();
                    Button b = lc.AddComponent<Button>();
                    SectionCard sc = lc.AddComponent<SectionCard>();
                    b.onClick.AddListener(() => sc.OnClickLevel());
                    Image[] stars = new Image[3];
                    GameObject scoreParent = Ui("ScoreParent", lc.transform);
                    GameObject starsObj = Ui("Stars", scoreParent.transform);
                    // Three hidden stars go under Stars, inside ScoreParent. The score label also
                    // goes in ScoreParent, hidden and empty, as is the level label.
                    for (int k = 0; k < 3; k++) stars[k] = Img("Star" + (k + 1), starsObj.transform, false);
                    sc.starImages = stars;
                    // Cards show locked until the list marks them open.
                    sc.lockImg = Img("LevelLock", lc.transform);
                    sc.levelText = Label("LevelText", lc.transform, "", false);
                    Set(sc, "scoreParentTran", scoreParent.transform);
                    Set(sc, "starsObj", starsObj);
                    Set(sc, "scoreText", Label("LevelScore", scoreParent.transform, "", false));
                    levelCards.Add(sc);
                }
                // Each level list gets its own LevelItemInit holding its stage number and its
                // twenty cards in level order. StarScoreSwitch calls SwitchGetStarOrScoreStage on
                // this list's own init.
                LevelItemInit init = listGo.AddComponent<LevelItemInit>();
                Set(init, "currentStage", s);
                Set(init, "sectionCardList", levelCards);
                Text switchText = Label("StarOrScore" + s, listGo.transform);
                Set(init, "starOrScoreText", switchText);
                Btn("StarScoreSwitch" + s, listGo.transform, () => init.SwitchGetStarOrScoreStage());
                lists.Add(listGo);
                inits.Add(init);
            }

            // MainUI is added only after every card and list exists, and is given them in stage
            // order. stageLocks[0] to [2] become lockSectinImg1 to lockSectinImg3.
            MainUI main = panel.AddComponent<MainUI>();
            main.GiftBtn = giftBtn;
            main.lockSectinImg1 = stageLocks[0];
            main.lockSectinImg2 = stageLocks[1];
            main.lockSectinImg3 = stageLocks[2];
            main.SectionCardPanelList = cards;
            main.SectionPanelList = lists;
            Set(main, "levelItemInitList", inits);
            // The cast needs Ui to have given the panel a RectTransform; a plain Transform would
            // throw InvalidCastException here.
            Set(main, "mainPanelRT", (RectTransform)panel.transform);
            Set(main, "moduleObjList", modules);
        }
    }
}
