using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// The scenes started on their own (--scene NAME): the timesheet tool, the web service form, the
    /// Facebook example pay menu, and one scene with the extension components made for other scenes.
    /// </summary>
    public static class ToolScenes
    {
        /// <summary>
        /// TaskEntry with its fields from the command line (--email --password --task --id --hours
        /// --minutes). It reads RequestForm.txt from the working directory: the file is copied beside
        /// the host, and the scene runs there.
        /// </summary>
        public static void TaskEntry()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            global::TaskEntry entry = new GameObject("TaskEntry").AddComponent<global::TaskEntry>();
            entry.emailx = Program.Options.GetValueOrDefault("email", "");
            entry.passwordx = Program.Options.GetValueOrDefault("password", "");
            entry.taskDetails = Program.Options.GetValueOrDefault("task", "");
            entry.taskID = int.Parse(Program.Options.GetValueOrDefault("id", "0"));
            entry.hours = int.Parse(Program.Options.GetValueOrDefault("hours", "0"));
            entry.minutes = int.Parse(Program.Options.GetValueOrDefault("minutes", "0"));
        }

        /// <summary>
        /// The test form: e-mail and password fields (each InputField shows its text in its Text
        /// child, as Unity's does), LOGIN and FORGOT PASSWORD, and the reply text; WebService.Login
        /// shows the loading overlay.
        /// </summary>
        public static void WebServiceUI()
        {
            Transform canvas = UI.Obj("Canvas", null).transform;
            global::WebServiceUI form = canvas.gameObject.AddComponent<global::WebServiceUI>();
            form.emailText = Field("Email", canvas);
            form.passwordText = Field("Password", canvas);
            form.extrasText = Field("Extras", canvas);
            form.countryText = Field("Country", canvas);
            form.responseText = UI.Text("Response", canvas);
            UI.Button("LoginButton", canvas, "LOGIN", form.Login);
            UI.Button("ForgotPasswordButton", canvas, "FORGOT PASSWORD", form.ForgotPassword);

            GameScene.Overlay(canvas);
        }

        static Text Field(string name, Transform parent)
        {
            InputField field = UI.Input(name, parent);
            Text text = UI.Text("Text", field.transform);
            field.onValueChanged.AddPersistentListener(value => text.text = value);
            return text;
        }

        /// <summary>
        /// The Facebook example pay menu (an internal class, added by name) with its product field
        /// and its Call Pay button; show gives its last response.
        /// </summary>
        public static void Pay()
        {
            GameObject pay = UI.Obj("Pay", null);
            MenuBase menu = (MenuBase)pay.AddComponent(Type.GetType("Facebook.Unity.Example.Pay, Assembly-CSharp"));
            UI.Input("Product", pay.transform, field => menu.SetField("Product: ", field.text));
            UI.Button("CallPayButton", pay.transform, "Call Pay", () => menu.Press("Call Pay"));
        }

        /// <summary>
        /// The extension components together: a road through four control points, a VR cursor and a
        /// target to point at, a tooltip, an accordion, a dropdown that closes its list when
        /// selected while paused, a board under a ScrollRect zoomed by double taps (Zoom, which
        /// fades the player token), and a second board zoomed by double clicks (PinchZoom).
        /// </summary>
        public static void Extras()
        {
            GameObject road = new GameObject("Road");
            ProceduralRoad r = road.AddComponent<ProceduralRoad>();
            r.subPointAmount = 3;
            r.SEGMENT_COUNT = 2;
            r.mat = new Material { name = "RoadMaterial" };
            r.obj = Runtime.Prefab(new GameObject("RoadPiece")).transform;
            r.subPoint_Obj = Runtime.Prefab(new GameObject("RoadSubPoint"));
            Vector3[] points = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) };
            for (int i = 0; i < points.Length; i++)
            {
                Transform point = new GameObject("ControlPoint" + i).transform;
                point.SetParent(road.transform);
                point.position = points[i];
                r.controlPointsList.Add(point);
            }

            GameObject cursor = new GameObject("VRCursor");
            VRCursor vr = cursor.AddComponent<VRCursor>();
            vr.xSens = 0.01f;
            vr.ySens = 0.01f;
            cursor.AddComponent<Collider>();
            cursor.AddComponent<Rigidbody>().isKinematic = true;
            new GameObject("VRTarget").AddComponent<Collider>();

            Transform canvas = UI.Obj("Canvas", null).transform;
            BoundTooltipItem tooltip = UI.Add<BoundTooltipItem>("Tooltip", canvas);
            tooltip.TooltipText = UI.Text("TooltipText", tooltip.transform);
            tooltip.ToolTipOffset = new Vector3(0, 20, 0);

            Accordion accordion = UI.Add<Accordion>("Accordion", canvas);
            accordion.transition = Accordion.Transition.Tween;
            ToggleGroup sections = accordion.GetComponent<ToggleGroup>();
            UI.Toggle("Section1", accordion.transform, sections, true);
            UI.Toggle("Section2", accordion.transform, sections);

            Dropdown dropdown = UI.Dropdown("PausedDropdown", canvas, "ONE");
            dropdown.options.Add(new Dropdown.OptionData("ONE"));
            dropdown.options.Add(new Dropdown.OptionData("TWO"));
            dropdown.gameObject.AddComponent(Type.GetType("DropdownPausedFixer, Assembly-CSharp"));

            PlayerCounterMovement tokens = UI.Add<PlayerCounterMovement>("Tokens", canvas);
            tokens.playerTokenMat = new Material { name = "PlayerTokenMaterial" };
            ScrollRect scroll = UI.Add<ScrollRect>("BoardScroll", canvas);
            GameObject board = UI.Obj("Board", scroll.transform);
            scroll.content = (RectTransform)board.transform;
            scroll.content.sizeDelta = new Vector2(1000, 500);
            UI.Image("Box", board.transform);
            UI.Button("BoardButton", board.transform, "BUY");
            Zoom zoom = board.AddComponent<Zoom>();
            zoom.rect = scroll.content;
            zoom.cardtexts = UI.Text("CardTexts", board.transform, "CARD TEXTS").gameObject;

            ScrollRect pinchScroll = UI.Add<ScrollRect>("PinchScroll", canvas);
            PinchZoom pinch = pinchScroll.gameObject.AddComponent<PinchZoom>();
            pinchScroll.content = (RectTransform)UI.Button("PinchBoard", pinchScroll.transform, null, pinch.clicked).transform;
            // What opens the board: PinchZoom zooms only once this has run after its Start.
            pinch.Invoke("directZoomOut", 0f);
        }
    }
}
