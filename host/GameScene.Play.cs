using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        static GameScreenManager game;

        /// <summary>
        /// The game screen, hidden until the lobby opens it: the board with its 75 boxes under a
        /// ScrollRect, the players' slots with their turn rings, the die, the rates, the bank, the
        /// trade-direction and settings popups, the profile card and the card lists; then the results
        /// screen, and the objects awake from the start that the lobby and the connection reach (the
        /// die's script, the tokens, the shown card, the investment cards).
        /// </summary>
        static void Play()
        {
            CanvasGroup screen = UI.Panel("GameScreen", canvas, 1f, false);
            gameScreen = screen.gameObject;
            Transform s = screen.transform;
            game = gameScreen.AddComponent<GameScreenManager>();
            game.GameScreenObj = gameScreen;

            game.playerAvtar = UI.Button("PlayerAvatar", s).GetComponent<Image>();
            game.Playername = UI.Text("PlayerName", s);
            game.playerAmountTxt = UI.Text("PlayerAmount", s);
            game.IntrestImg = UI.Image("InterestImage", s);
            game.IntrestTxt = UI.Text("InterestRate", s, "0%");
            game.InFlactionImg = UI.Image("InflationImage", s);
            game.InflactionTxt = UI.Text("InflationRate", s, "0%");
            game.GlobalbotImg = UI.Image("GbotImage", s);
            game.GlobalbotTxt = UI.Text("Gbot", s, "M$0");
            game.Statustxt = UI.Text("GameStatusText", s);
            game.ToWinObject = UI.Obj("ToWin", s);
            game.ToWinText = UI.Text("ToWinText", game.ToWinObject.transform);
            game.RoundsObject = UI.Obj("Rounds", s);
            game.RoundsText = UI.Text("RoundsText", game.RoundsObject.transform);
            game.DicePointer = UI.Pointer("DicePointer", s);

            Board(s);
            Slots(s);
            DiceButton(s);
            UI.Button("ForexButton", s, "FOREX", game.ForexExchnageRateBtn);
            TurnChangePopup(s);
            SettingPopup(s);
            BankPanel(s);
            Transactions(s);
            ProfileCard(s);
            Results();
        }

        /// <summary>
        /// The board zooms under its ScrollRect; its first child is a plain image (a double tap from
        /// code picks it). Its 75 boxes are the path the tokens walk; MyCard holds a card name for
        /// each box, shown only while zoomed in.
        /// </summary>
        static void Board(Transform s)
        {
            ScrollRect scroll = UI.Add<ScrollRect>("BoardScroll", s);
            Zoom zoom = UI.Add<Zoom>("Board", scroll.transform);
            scroll.content = zoom.rect = (RectTransform)zoom.transform;
            zoom.rect.sizeDelta = new Vector2(1500, 1500);
            game.zoomobj = zoom;
            UI.Image("BoardImage", zoom.transform);
            Transform boxes = UI.Obj("Boxes", zoom.transform).transform;
            game.MyCard = UI.Obj("MyCard", zoom.transform).transform;
            zoom.cardtexts = game.MyCard.gameObject;
            Transform[] path = new Transform[75];
            for (int i = 0; i < path.Length; i++)
            {
                Vector3 at = new Vector3(i % 19 * 80, i / 19 * 400, 0);
                path[i] = UI.Obj("Box" + i, boxes).transform;
                path[i].localPosition = at;
                UI.Text("Card" + i, game.MyCard).transform.localPosition = at;
            }

            GameObject token = Runtime.Prefab(UI.Obj("Token", null));
            token.AddComponent<Image>();
            GameObject play = new GameObject("GamePlay");
            PlayerCounterMovement tokens = play.AddComponent<PlayerCounterMovement>();
            tokens.tokenPrefab = token;
            tokens.boardPath = path;
            tokens.playerTokenMat = new Material();

            CardIntance card = play.AddComponent<CardIntance>();
            card.cardObj = UI.Obj("Card", s, false);
            UI.Text("CardName", card.cardObj.transform);

            InvestmentCard investments = play.AddComponent<InvestmentCard>();
            string[] names = { "GRAND PLAZA HOTEL", "OCEAN CARGO FLEET", "CITY SHOPPING MALL", "SOLAR POWER PLANT" };
            double[] amounts = { 20000000, 12000000, 8000000, 5000000 };
            for (int i = 0; i < names.Length; i++)
                investments.investmentcard.Add(new InvestmentCard.Investment { name = names[i], amount = amounts[i] });
        }

        /// <summary>Six player slots (a click opens that player's card), each with its turn ring as child 0.</summary>
        static void Slots(Transform s)
        {
            Transform players = UI.Obj("Players", s).transform;
            game.OtherPlayerObj = new GameObject[6];
            for (int i = 0; i < game.OtherPlayerObj.Length; i++)
            {
                GameObject slot = UI.Button("Player" + i, players).gameObject;
                UI.Image("TurnRing", slot.transform).fillAmount = 0;
                slot.SetActive(false);
                game.OtherPlayerObj[i] = slot;
            }
        }

        /// <summary>
        /// The dice button holds the die and its timer ring; the die's script sits on an object of its
        /// own, awake before the screen first opens, as the first turn may come before that.
        /// </summary>
        static void DiceButton(Transform s)
        {
            Button button = UI.Button("DiceButton", s, null, game.DiceBtn);
            button.interactable = false;
            GameObject die = UI.Obj("Die", button.transform);
            Dice dice = new GameObject("Dice").AddComponent<Dice>();
            dice.Dicebtn = button.gameObject;
            dice.Dicebtn_button = button;
            dice.DiceObj = die;
            dice.diceRig = die.AddComponent<Rigidbody>();
            dice.diceRig.useGravity = false;
            dice.diceRig.isKinematic = true;
            dice.DiceTimerImg = UI.Image("DiceTimer", s);
            dice.DiceTimerImg.fillAmount = 0;
            dice.zoomScript = game.zoomobj;
            game.diceScript = dice;
        }

        /// <summary>Box child 3 is the message; the EXPORT and IMPORT toggles share the group.</summary>
        static void TurnChangePopup(Transform s)
        {
            game.TurnchangepopupObj = UI.Obj("TurnChangePopup", s, false);
            Transform box = UI.Obj("TurnChangeBox", game.TurnchangepopupObj.transform).transform;
            UI.Text("TurnChangeTitle", box, "DIRECTION OF TRADE");
            game.ForexRateTextTurnChnagePopup = UI.Text("TurnChangeForexRate", box);
            game.ForeignFlag = UI.Image("TurnChangeForeignFlag", box);
            UI.Text("TurnChangeMessage", box);
            game.LocalFlag = UI.Image("TurnChangeLocalFlag", box);
            game.group = UI.Group("TradeDirection", box);
            UI.Toggle("EXPORT", game.group.transform, game.group, true);
            UI.Toggle("IMPORT", game.group.transform, game.group);
            UI.Button("TurnChangeOkButton", box, "OK", game.TurnChangepopupClose);
        }

        static void SettingPopup(Transform s)
        {
            UI.Button("SettingButton", s, null, game.SettingBtn);
            game.SettingpopupObj = UI.Obj("SettingPopup", s);
            Transform p = game.SettingpopupObj.transform;
            game.Musictoggle = UI.Toggle("MusicToggle", p, null, false, game.MusicToggleSet);
            game.Sfxtoggle = UI.Toggle("SfxToggle", p, null, false, game.SfxToggleSet);
            UI.Button("LeaveButton", p, "LEAVE", game.LogoutPopup);
        }

        /// <summary>The bank: the slider moves fifths of the cash; OK commits (BankCancel does that).</summary>
        static void BankPanel(Transform s)
        {
            GameObject panel = UI.Obj("BankPanel", s, false);
            Transform p = panel.transform;
            UI.Button("BankButton", s, "BANK", () => { panel.SetActive(true); game.BankBtn(); });
            game.BankSlider = UI.Slider("BankSlider", p, 0, 5, 0, game.SelectBankAmount);
            game.Currentaccounttxt = UI.Text("CurrentAccount", p);
            game.Reserveaccounttxt = UI.Text("ReserveAccount", p);
            game.interestRateText = UI.Text("BankInterestRate", p);
            UI.Button("BankOkButton", p, "OK", () => { game.BankCancel(); panel.SetActive(false); });
            UI.Button("BankCloseButton", p, "X", () => panel.SetActive(false));
        }

        /// <summary>The card counts and the two card lists, whose rows are Image, Text, use Button.</summary>
        static void Transactions(Transform s)
        {
            TransactiondataGamePlay t = gameScreen.AddComponent<TransactiondataGamePlay>();
            GameObject panel = UI.Obj("TransactionPanel", s, false);
            Transform p = panel.transform;
            UI.Button("TransactionButton", s, "TRANSACTIONS", () => { panel.SetActive(true); game.TransactionBtn(); });
            t.businesscountxt = UI.Text("BusinessCount", p);
            t.prospectcounttxt = UI.Text("ProspectCount", p);
            UI.Button("BusinessCardsButton", p, "BUSINESS", t.BusinesscardListOpen);
            UI.Button("ProspectCardsButton", p, "PROSPECT", t.ProspectCardListOpen);
            UI.Button("TransactionCloseButton", p, "X", () => panel.SetActive(false));

            t.BusinessCarPopup = UI.Obj("BusinessCardPopup", s, false);
            t.businesscardContent = UI.Obj("BusinessCardContent", t.BusinessCarPopup.transform);
            UI.Button("BusinessCardCloseButton", t.BusinessCarPopup.transform, "X", t.BusinesscardListClose);
            t.businesscardinfo = CardRow("BusinessCardRow");
            t.ProspectCardPopup = UI.Obj("ProspectCardPopup", s, false);
            t.prospectcardContent = UI.Obj("ProspectCardContent", t.ProspectCardPopup.transform);
            UI.Button("ProspectCardCloseButton", t.ProspectCardPopup.transform, "X", t.ProspectCardListClose);
            t.prospectcardinfo = CardRow("ProspectCardRow");
        }

        static GameObject CardRow(string name)
        {
            GameObject row = Runtime.Prefab(UI.Obj(name, null));
            UI.Image("Icon", row.transform);
            UI.Text("Message", row.transform);
            UI.Button("UseButton", row.transform, "USE");
            return row;
        }

        /// <summary>
        /// The profile card a slot opens: figures, the goods rows (name, price, containers) and the
        /// investment rows (name, amount) on a panel that slides between two marks.
        /// </summary>
        static void ProfileCard(Transform s)
        {
            Playerprofile card = gameScreen.AddComponent<Playerprofile>();
            card.playerprofilecard = UI.Obj("ProfileCard", s, false);
            Transform c = card.playerprofilecard.transform;
            card.playericonimg = UI.Image("ProfileAvatar", c);
            card.playernametxt = UI.Text("ProfileName", c);
            card.playerskilltxt = UI.Text("ProfileSkill", c);
            card.localcurrencytxt = UI.Text("ProfileLocalCurrency", c);
            card.localcurrencytotaltxt = UI.Text("ProfileLocalAmount", c);
            card.forigncurrencytxt = UI.Text("ProfileForeignCurrency", c);
            card.forigncurrencytotaltxt = UI.Text("ProfileForeignAmount", c);
            card.investmentcardtotaltxt = UI.Text("ProfileInvestmentCount", c);
            card.businesscardtxt = UI.Text("ProfileBusinessCount", c);
            card.prospectcardtotal = UI.Text("ProfileProspectCount", c);
            card.tradeDirection = UI.Text("ProfileTradeDirection", c);
            card.forexRate = UI.Text("ProfileForexRate", c);
            card.localFlag = UI.Image("ProfileLocalFlag", c);
            card.foreignFlag = UI.Image("ProfileForeignFlag", c);
            card.purchasedcontent = UI.Obj("ProfileGoods", c);
            card.purchasedproductinfo = Runtime.Prefab(UI.Obj("GoodsRow", null));
            UI.Text("Name", card.purchasedproductinfo.transform);
            UI.Text("Price", UI.Obj("PriceBox", card.purchasedproductinfo.transform).transform);
            UI.Text("Containers", UI.Obj("ContainerBox", card.purchasedproductinfo.transform).transform);

            card.ClosedInvPos = UI.Obj("InvestmentClosed", c).transform;
            card.ClosedInvPos.localPosition = new Vector3(400, 0, 0);
            card.OpenInvPos = UI.Obj("InvestmentOpen", c).transform;
            card.InvestmentSliderTrans = UI.Obj("InvestmentSlider", c).transform;
            card.investmentContent = UI.Obj("ProfileInvestments", card.InvestmentSliderTrans);
            card.investmentObj = Runtime.Prefab(UI.Obj("InvestmentRow", null));
            UI.Text("Name", card.investmentObj.transform);
            UI.Text("Amount", UI.Obj("AmountBox", card.investmentObj.transform).transform);
            UI.Button("InvestmentButton", c, "INVESTMENTS", card.InvestmentClicked);
            UI.Button("ProfileCloseButton", c, "X", () => card.playerprofilecard.SetActive(false));
        }

        /// <summary>
        /// The results screen (hidden until game over) with its winner-row prefab and save-to-reserve
        /// popup; its manager sits on an active object of its own, which runs the popup's wait. The
        /// list of rows to destroy starts empty, as a scene saves a list field.
        /// </summary>
        static void Results()
        {
            GameResultScreen results = UI.Add<GameResultScreen>("GameResult", canvas);
            results.GameResultScreenobj = UI.Obj("GameResultScreen", results.transform, false);
            Transform r = results.GameResultScreenobj.transform;
            results.Firstplayerimg = UI.Image("WinnerAvatar", r);
            results.Firstplayernametxt = UI.Text("WinnerName", r);
            results.Firstplayerskilltxt = UI.Text("WinnerSkill", r);
            results.Firstplayeramount1 = UI.Text("WinnerAmount", r);
            results.Silverimg = UI.Sprite("Silver");
            results.ResultContent = UI.Obj("ResultContent", r);
            results.toDestroy = new System.Collections.Generic.List<GameObject>();
            UI.Button("ResultShareButton", r, "SHARE", results.FbButton);
            results.FbPointer = UI.Pointer("ResultSharePointer", r);
            UI.Button("ResultHomeButton", r, "HOME", results.HomeButton);

            GameObject row = Runtime.Prefab(UI.Obj("WinnerRow", null));
            GameWinnerInfoReferences info = row.AddComponent<GameWinnerInfoReferences>();
            info.rank = UI.Text("Rank", row.transform);
            info.rankBG = UI.Image("RankBackground", row.transform);
            info.dp = UI.Image("Avatar", row.transform);
            info.username = UI.Text("Name", row.transform);
            info.amount = UI.Text("Amount", row.transform);
            info.skill = UI.Text("Skill", row.transform);
            info.lostCross = UI.Obj("LostCross", row.transform, false);
            results.Gamewinnerinfo = row;

            results.SaveToReservePopup = UI.Obj("SaveToReservePopup", r, false);
            Transform p = results.SaveToReservePopup.transform;
            results.SaveToReserveText = UI.Text("SaveToReserveText", p);
            UI.Button("SaveToReserveButton", p, "SAVE", () => { results.SaveToReserveButton(); results.SaveToReservePopup.SetActive(false); });
            UI.Button("SaveToReserveCloseButton", p, "X", () => results.SaveToReservePopup.SetActive(false));
        }

        static void WirePlay()
        {
            game.playerprofileObj = profile.gameObject;
            game.SignupObj = signup.gameObject;
        }
    }
}
