/*
 * Builds the game selection canvas with its two screens, the lobby, the invitation listener, the
 * store and the share popup, then links them in WireSetup. Setup fills each manager's fields from
 * the UI builders. The managers are kept in gameSelection and playerSelection, and selectionCanvas
 * and lobbyCanvas are set, so WireSetup can pass references between parts. Setup and InAppScreen
 * read profile, so the profile screen must be built first. WireSetup also reads gameScreen, so it
 * must run after every builder.
 */
using InappPurchase;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        /// <summary>
        /// Set in Setup and read later by WireSetup, which needs both managers after all parts
        /// exist.
        /// </summary>
        static GameSelectionScreenManager gameSelection;
        static PlayerSelectionScreenManager playerSelection;

        /// <summary>
        /// The game selection canvas (screens 1 and 2) and the lobby, both hidden until the profile
        /// or the selection opens them (the lobby's manager wakes at once but is enabled only then);
        /// the invitation listener, the in-app screen with its store, and the share popup.
        /// </summary>
        static void Setup()
        {
            // The selection canvas is created before its manager so SelectionScreen1 and
            // SelectionScreen2 can place their panels under its transform.
            CanvasGroup selection = UI.Panel("GameSelectionCanvas", canvas, 0f);
            selectionCanvas = selection.gameObject;
            // The manager must be stored before the two screen builders run, because each one
            // fills its fields through gameSelection.
            gameSelection = selectionCanvas.AddComponent<GameSelectionScreenManager>();
            SelectionScreen1(selection.transform);
            SelectionScreen2(selection.transform);

            CanvasGroup lobby = UI.Panel("PlayerSelectionCanvas", canvas, 0f);
            lobbyCanvas = lobby.gameObject;
            playerSelection = lobbyCanvas.AddComponent<PlayerSelectionScreenManager>();
            // Disabling the component keeps its Start and Update from running until the game
            // selection enables it. Unity's Awake still runs when the component is added.
            playerSelection.enabled = false;
            // The PlayerSelection component sits on the same object as the manager, which reaches
            // it through this field.
            playerSelection.playerselection = lobbyCanvas.AddComponent<PlayerSelection>();
            // The lobby's CanvasGroup is stored here. WireSetup hands it to the game selection
            // manager as playerSelectionCanvasGroup.
            playerSelection.playerselection_canvasGroup = lobby;
            Lobby(lobby.transform);

            // The profile reference is assigned at once, so Build must run Profile before Setup.
            UI.Add<PlayerInvitation>("PlayerInvitation", canvas).PlayerProfileScreen = profile;
            InAppScreen();
            SharePopup();
        }

        /// <summary>
        /// Screen 1: seats, the currencies (the local list is filled by the code, the foreign one
        /// holds the three names its change handler knows), the game type with its two sliders, and
        /// the bank slider that takes quarters of the reserve into the game.
        /// </summary>
        static void SelectionScreen1(Transform parent)
        {
            // The local g stands for gameSelection, whose fields the whole screen fills.
            GameSelectionScreenManager g = gameSelection;
            g.gamescreen1CanvasGroup = UI.Panel("GameSelectionScreen1", parent, 0f);
            Transform s = g.gamescreen1CanvasGroup.transform;
            g.GameScreen1Obj = s.gameObject;
            // The slider runs from 2 to 6 and starts at 2. Its handler takes no argument, so the
            // lambda drops the new value.
            g.NoofPlayerSlider = UI.Slider("NoofPlayerSlider", s, 2, 6, 2, _ => g.NoofPlayerSliderChange());
            g.LocalCurrencyDropdown = UI.Dropdown("LocalCurrencyDropdown", s, "LOCAL CURRENCY", g.OnvalueChangeLocalCurrencyDropdown);
            g.ForigneCurrencyDropdown = UI.Dropdown("ForeignCurrencyDropdown", s, "FOREIGN CURRENCY", g.OnvalueChangeForignCurrencyDropdown);
            // The foreign list is filled here in this order, while the local list is left for the
            // manager to fill.
            foreach (string currency in new[] { "US DOLLARS", "EURO", "GREAT BRITAIN POUND" })
                g.ForigneCurrencyDropdown.options.Add(new Dropdown.OptionData(currency));
            g.CurrencyDetailsTxt = UI.Text("CurrencyDetails", s);
            g.LocalCurrencyErrorTxt = UI.Text("LocalCurrencyError", s, "** PLEASE SELECT YOUR LOCAL CURRENCY");
            // The warning text is built with its message but starts inactive.
            g.LocalCurrencyErrorTxt.gameObject.SetActive(false);

            g.GameTypeTogglegroup = UI.Group("GameType", s);
            // Only GameofRound has a handler. In a ToggleGroup, turning AmountofMoney on turns
            // GameofRound off, which fires that handler, so a switch either way reaches
            // GameRoundToggle.
            UI.Toggle("GameofRound", g.GameTypeTogglegroup.transform, g.GameTypeTogglegroup, true, _ => g.GameRoundToggle());
            UI.Toggle("AmountofMoney", g.GameTypeTogglegroup.transform, g.GameTypeTogglegroup);
            // The rounds slider runs 1 to 10 from 2, and the money slider runs 1 to 5 from 1. Both
            // call GameRoundSliderChange, so that handler serves either game type.
            g.GameRoundSlider = UI.Slider("GameRoundSlider", s, 1, 10, 2, _ => g.GameRoundSliderChange());
            g.AmountofMoneySlider = UI.Slider("AmountofMoneySlider", s, 1, 5, 1, _ => g.GameRoundSliderChange());

            g.Bankbtn = UI.Button("BankAmountButton", s, "BANK", g.BankBtn);
            // SelectBankAmount is passed as a method group, so it receives the slider value
            // itself. The slider starts at 0.
            g.BankSlider = UI.Slider("BankAmountSlider", s, 0, 4, 0, g.SelectBankAmount);
            g.Networthamount = UI.Text("NetWorthAmount", s);
            g.UseInGame = UI.Text("UseInGameAmount", s);
            UI.Button("BankCancelButton", s, "CANCEL", g.BankCancel);

            UI.Button("Screen1NextButton", s, "NEXT", g.Screen1NextBtn);
            UI.Button("Screen1BackButton", s, "BACK", g.Screen1BackBtn);
            // The pointers are only created and stored here; the manager decides when each one
            // shows.
            g.NoofPlayerPointer = UI.Pointer("NoofPlayerPointer", s);
            g.LocalCurrencyPointer = UI.Pointer("LocalCurrencyPointer", s);
            g.ForignCurrencyPointer = UI.Pointer("ForeignCurrencyPointer", s);
            g.GameTypePointer = UI.Pointer("GameTypePointer", s);
            g.AmountOfMoneyPointer = UI.Pointer("AmountOfMoneyPointer", s);
            g.GameRoundPointer = UI.Pointer("GameRoundPointer", s);
            g.NextButtonPointer = UI.Pointer("Screen1NextPointer", s);
        }

        /// <summary>
        /// Screen 2: trade direction, manual or automatic picking, and the 36 product cards (built by
        /// the code from the card prefab: child 0 the name, child 1 holding the price) that move
        /// between the two scroll views as they are picked and dropped.
        /// </summary>
        static void SelectionScreen2(Transform parent)
        {
            // As in SelectionScreen1, every field goes onto gameSelection.
            GameSelectionScreenManager g = gameSelection;
            g.gamescreen2CanvasGroup = UI.Panel("GameSelectionScreen2", parent, 0f);
            Transform s = g.gamescreen2CanvasGroup.transform;
            g.GameScreen2Obj = s.gameObject;

            g.TradeDirectionTogglegroup = UI.Group("TradeDirectionToggles", s);
            // Import starts on and has no handler. Export carries TradeDirectionToggle, which the
            // group fires whether Export turns on or off.
            UI.Toggle("Import", g.TradeDirectionTogglegroup.transform, g.TradeDirectionTogglegroup, true);
            UI.Toggle("Export", g.TradeDirectionTogglegroup.transform, g.TradeDirectionTogglegroup, false, _ => g.TradeDirectionToggle());
            g.ProductToggglegroup = UI.Group("ProductPicking", s);
            UI.Toggle("Manual", g.ProductToggglegroup.transform, g.ProductToggglegroup, true, _ => g.TradeInToggle());
            // RandomProdcutSelectFill gets the toggle's bool directly, while Manual's handler
            // drops it.
            UI.Toggle("Automatic", g.ProductToggglegroup.transform, g.ProductToggglegroup, false, g.RandomProdcutSelectFill);

            // The card is made a prefab before its children are added. Adding ProductName first
            // and then PriceTag gives the child 0 and child 1 layout the manager relies on, so the
            // order of the next lines must stay.
            GameObject card = Runtime.Prefab(UI.Obj("ProductCard", null));
            card.AddComponent<Image>();
            card.AddComponent<Button>();
            UI.Text("ProductName", card.transform);
            UI.Text("ProductPrice", UI.Image("PriceTag", card.transform).transform);
            // One prefab serves both the full product list and the selected list.
            g.ProductInfo = g.SelectedProductInfo = card;
            g.redSprite = UI.Sprite("RedCard");
            g.greenSprite = UI.Sprite("GreenCard");
            g.updateVelocity = 50;

            // Each ScrollRect's content is set to its content object, and the cast assumes UI.Obj
            // gives a RectTransform. The two content transforms become the parents that cards move
            // between.
            g.Productscroll = UI.Add<ScrollRect>("ProductScroll", s);
            g.ProductContent = UI.Obj("ProductContent", g.Productscroll.transform);
            g.Productscroll.content = (RectTransform)g.ProductContent.transform;
            g.deselectedParent = g.ProductContent.transform;
            g.SelectedProdcutScroll = UI.Add<ScrollRect>("SelectedProductScroll", s);
            g.SelectedProductContent = UI.Obj("SelectedProductContent", g.SelectedProdcutScroll.transform);
            g.SelectedProdcutScroll.content = (RectTransform)g.SelectedProductContent.transform;
            g.selectedParent = g.SelectedProductContent.transform;
            g.ProductCountText = UI.Text("ProductCount", s);
            g.SelectedProductCountText = UI.Text("SelectedProductCount", s);
            g.CardErrorTxt = UI.Text("CardError", s);

            UI.Button("ProductPreviousButton", s, "<", g.PreviousButtonProduct);
            UI.Button("ProductNextButton", s, ">", g.NextButtonProduct);
            UI.Button("SelectedProductPreviousButton", s, "<", g.PreviousButtonSelectedProduct);
            UI.Button("SelectedProductNextButton", s, ">", g.NextButtonSelectedProduct);
            UI.Button("Screen2NextButton", s, "NEXT", g.Screen2NextBtn);
            UI.Button("Screen2BackButton", s, "BACK", g.Screen2BackBtn);
            g.TradeDirectionPointer = UI.Pointer("TradeDirectionPointer", s);
            g.ExportPointer = UI.Pointer("ExportPointer", s);
            g.TradeInPointer = UI.Pointer("TradeInPointer", s);
            g.ManualPointer = UI.Pointer("ManualPointer", s);
            g.SelectProductPointer = UI.Pointer("SelectProductPointer", s);
            // The hint object stays active while its Text is disabled, so turning the text on
            // shows it without reactivating the object.
            g.SelectProductPointertxt = UI.Text("SelectProductPointerText", s, "SELECT 18 PRODUCTS").gameObject;
            g.SelectProductPointertxt.GetComponent<Text>().enabled = false;
            g.NextButtonPointerS2 = UI.Pointer("Screen2NextPointer", s);
        }

        /// <summary>
        /// The lobby: the creator's panel (online players and Facebook friends as rows the code
        /// builds, named by user id, the seated players, refresh, auto-select, computer players,
        /// and Next, shown once the room is full) and the joiner's panel with the seated players.
        /// </summary>
        static void Lobby(Transform l)
        {
            // The local p stands for playerSelection, whose fields the whole lobby fills.
            PlayerSelectionScreenManager p = playerSelection;
            // The row prefab gets its children in this order: Status, Avatar, Name, Skill, Amount,
            // Sent.
            GameObject row = Runtime.Prefab(UI.Obj("PlayerRow", null));
            row.AddComponent<Image>();
            row.AddComponent<Button>();
            UI.Image("Status", row.transform);
            UI.Image("Avatar", row.transform);
            UI.Text("Name", row.transform);
            UI.Text("Skill", row.transform);
            UI.Text("Amount", row.transform);
            UI.Image("Sent", row.transform);
            p.PlayerInfoObj = row;
            GameObject seated = Runtime.Prefab(UI.Obj("SeatedPlayer", null));
            UI.Image("Avatar", seated.transform);
            p.ReadyPlayerInfoObj = seated;

            // The creator and joiner panels both start at alpha 0 under the lobby.
            CanvasGroup create = UI.Panel("CreatePlayerSelection", l, 0f);
            Transform c = create.transform;
            p.CreatePlayerSelectionObj = create.gameObject;
            p.AllplayerContent = UI.Obj("AllPlayerContent", UI.Add<ScrollRect>("AllPlayerScroll", c).transform);
            p.FacebookPlayerContent = UI.Obj("FacebookPlayerContent", UI.Add<ScrollRect>("FacebookPlayerScroll", c).transform);
            // Seated players go straight under the panel, while the two invite lists each sit in a
            // ScrollRect.
            p.ReadyPlayerContent = UI.Obj("ReadyPlayerContent", c);
            UI.Button("RefreshButton", c, "REFRESH", p.RefreshPlayerList);
            UI.Button("RefreshFacebookButton", c, "REFRESH", p.RefreshFBPlayerList);
            UI.Button("AutoSelectButton", c, "AUTO SELECT", p.AutoSelectPlayers);
            // Each press adds one computer player.
            UI.Button("AddComputerButton", c, "ADD COMPUTER PLAYER", () => p.AddAIPlayer(1));
            p.NextButton = UI.Button("LobbyNextButton", c, "NEXT", p.Nextbtn).gameObject;
            // The Next button starts inactive.
            p.NextButton.SetActive(false);
            UI.Button("LobbyBackButton", c, "BACK", p.Backbtn);
            p.AllPlayerPointer = UI.Pointer("AllPlayerPointer", c);
            p.FbPlayerPointer = UI.Pointer("FacebookPlayerPointer", c);
            p.AutoSelectPointer = UI.Pointer("AutoSelectPointer", c);
            p.NextBtnPointer = UI.Pointer("LobbyNextPointer", c);
            p.AllPlayertxt = UI.Text("AllPlayerPointerText", c, "INVITE ONLINE PLAYERS").gameObject;
            p.FbPlayertxt = UI.Text("FacebookPlayerPointerText", c, "INVITE YOUR FACEBOOK FRIENDS").gameObject;
            // The chained assignment disables both hint texts at once.
            p.AllPlayertxt.GetComponent<Text>().enabled = p.FbPlayertxt.GetComponent<Text>().enabled = false;

            CanvasGroup join = UI.Panel("JoinPlayerSelection", l, 0f);
            p.JoinPlayerSelectionObj = join.gameObject;
            UI.Text("JoinWaitText", join.transform, "WAITING FOR THE GAME TO START");
            p.ReadyToPlay_JoinScreenParent = UI.Obj("JoinReadyPlayerContent", join.transform).transform;
            // The joiner's Back button calls the same Backbtn as the creator's.
            UI.Button("JoinBackButton", join.transform, "BACK", p.Backbtn);

            // The Facebook popup starts inactive and is the only entry in objectsToDisable.
            p.FacebookPopupobj = UI.Obj("FacebookPopup", l, false);
            UI.Text("FacebookPopupText", p.FacebookPopupobj.transform, "CONNECT WITH FACEBOOK TO INVITE YOUR FRIENDS");
            UI.Button("FacebookConnectButton", p.FacebookPopupobj.transform, "CONNECT", p.ConnectToFBbutton);
            p.objectsToDisable = new[] { p.FacebookPopupobj };
        }

        /// <summary>
        /// The store, opened from the profile: three tabs of buy buttons (Tab2, the withdrawal tab
        /// alone, is shown after a game), and the store's Purchaser on its own object.
        /// </summary>
        static void InAppScreen()
        {
            CanvasGroup screen = UI.Panel("InAppScreen", canvas, 0f);
            Transform s = screen.transform;
            // The manager sits on the screen's own object, which is also stored as InAppScreen.
            InappScreenManager inApp = screen.gameObject.AddComponent<InappScreenManager>();
            inApp.InAppScreen = screen.gameObject;
            // The STORE button is placed on the profile screen, so profile must already exist.
            UI.Button("InAppButton", profile.transform, "STORE", inApp.InAppButton);

            // Tab1 groups three toggles, and Prepaid starts on.
            ToggleGroup tabs = UI.Group("InAppTab1", s);
            inApp.Tab1 = tabs.gameObject;
            UI.Toggle("PrepaidTab", tabs.transform, tabs, true, inApp.PrepaidToggle);
            UI.Toggle("VirtualCurrencyTab", tabs.transform, tabs, false, inApp.VirtualCurrencyToggle);
            UI.Toggle("WithdrawalTab", tabs.transform, tabs, false, inApp.WithDrawalToggle);
            // Tab2 starts inactive. Its one toggle belongs to no group and calls the same
            // WithDrawalToggle as the WithdrawalTab toggle.
            inApp.Tab2 = UI.Obj("InAppTab2", s, false);
            inApp.Withdrawaltoggle = UI.Toggle("WithdrawalOnlyTab", inApp.Tab2.transform, null, true, inApp.WithDrawalToggle);

            // Only the prepaid content starts active, which matches the Prepaid tab being on.
            inApp.PrepaidInvestContent = UI.Obj("PrepaidInvestContent", s);
            Transform c = inApp.PrepaidInvestContent.transform;
            UI.Button("Portfolio40Button", c, "$ 40M", inApp.Million40Btn);
            UI.Button("Portfolio30Button", c, "$ 30M", inApp.Million30Btn);
            UI.Button("Portfolio20Button", c, "$ 20M", inApp.Million20Btn);
            UI.Button("Portfolio10Button", c, "$ 10M", inApp.Million10Btn);
            inApp.VirtualCurrencyContent = UI.Obj("VirtualCurrencyContent", s, false);
            c = inApp.VirtualCurrencyContent.transform;
            UI.Button("VirtualCurrency10Button", c, "$ 10M", inApp.VirtualMillion10Btn);
            UI.Button("VirtualCurrency5Button", c, "$ 5M", inApp.Million5Btn);
            UI.Button("VirtualCurrency3Button", c, "$ 3M", inApp.Million3Btn);
            inApp.WithdrawContent = UI.Obj("WithdrawContent", s, false);
            c = inApp.WithdrawContent.transform;
            UI.Button("Withdrawal100Button", c, "100%", inApp.Percent100Btn);
            UI.Button("Withdrawal80Button", c, "80%", inApp.Percent80Btn);
            UI.Button("Withdrawal60Button", c, "60%", inApp.Percent60Btn);
            UI.Button("Withdrawal40Button", c, "40%", inApp.Percent40Btn);
            UI.Button("Withdrawal20Button", c, "20%", inApp.Percent20Btn);
            UI.Button("InAppCloseButton", s, "X", inApp.InAppClosebtn);

            // The Purchaser is a root object outside the canvas, and no reference to it is kept.
            new GameObject("Purchaser").AddComponent<Purchaser>();
        }

        /// <summary>The share popup, hidden until a deal is shared; its message is child 2 of its box.</summary>
        static void SharePopup()
        {
            SocialShareManager share = UI.Add<SocialShareManager>("SocialShareManager", canvas);
            // The popup is built under the manager's object and starts inactive.
            share.SocialSharePopup = UI.Obj("SocialSharePopup", share.transform, false);
            Transform box = UI.Obj("SocialShareBox", share.SocialSharePopup.transform).transform;
            // Title, image and message are added in that order, which puts the message at child 2.
            // The order must stay as it is.
            UI.Text("SocialShareTitle", box, "SHARE");
            UI.Image("SocialShareImage", box);
            UI.Text("SocialShareMessage", box);
            UI.Button("SocialShareFacebookButton", box, "SHARE", share.SharefbButton);
            UI.Button("SocialShareCloseButton", box, "X", share.SocialSharePopupClose);
        }

        /// <summary>
        /// Reads references every builder has set and crosses them between the profile, game
        /// selection and lobby managers, so Build calls it after all builders.
        /// </summary>
        static void WireSetup()
        {
            // The profile object must carry a CanvasGroup, or the game selection gets null here.
            CanvasGroup profileGroup = profile.GetComponent<CanvasGroup>();
            profile.GameSelectionCanvas = selectionCanvas;
            profile.GameSelectionScreen1 = gameSelection.GameScreen1Obj;
            profile.GameSelectionScreen2 = gameSelection.GameScreen2Obj;

            gameSelection.GameCanvasObj = selectionCanvas;
            gameSelection.PlayerprofileScreenObj = profile.gameObject;
            gameSelection.playerProfileCanvasGroup = profileGroup;
            gameSelection.PlayerSelectionObj = lobbyCanvas;
            // This is the same CanvasGroup stored on the lobby manager in Setup.
            gameSelection.playerSelectionCanvasGroup = playerSelection.playerselection_canvasGroup;

            playerSelection.GameSelectionCanvasObj = selectionCanvas;
            playerSelection.GameSelectionScreen2Obj = gameSelection.GameScreen2Obj;
            playerSelection.PlayerSelectionCanvasObj = lobbyCanvas;
            playerSelection.PlayerprofileCanvasObj = profile.gameObject;
            // The profile object is assigned to two separate fields of the lobby manager.
            playerSelection.palyerProfileObject = profile.gameObject;
            playerSelection.GameScreenObj = gameScreen;
        }
    }
}
