/*
 * Tests how the exercise configuration menu drives its buttons, using a test Host that builds a
 * screen, starts components, advances frames and resolves services. Each test puts a button under
 * a menu, starts the host, then calls the button's input handlers directly and checks labels,
 * stored parameters, published events or resolved services. The selection button reads its
 * parameter and stored value from the parent menu, so the menu must hold its parameters before
 * host.Start runs. Static state such as the file dialog's stubbed choice and Application.dataPath
 * is set by the tests themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TellaDor.Common;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace TellaDor.Tests
{
    public class MenuButtonTests
    {
        /// <summary>
        /// Builds one selectable option: Value is what the menu stores, ShowValueAs is the text key
        /// shown in the label.
        /// </summary>
        private static ConfigurationParamValue Value(string value, string showAs) => new ConfigurationParamValue { Value = value, ShowValueAs = showAs };

        /// <summary>
        /// The button is a child of the menu object so it can find the menu as its parent. Both
        /// text labels are attached before Start because the button writes into them during
        /// startup.
        /// </summary>
        private static (Host, HCOM_ExerciseConfiguration, HWID_ConfigurationParameterHSelectionButton) Menu(ConfigurationParam parameter)
        {
            var host = new Host();
            var menu = Host.Child(host.Screen(), "Menu").AddComponent<HCOM_ExerciseConfiguration>();
            menu.Parameters = new[] { parameter };
            var button = Host.Child(menu.gameObject, "Button").AddComponent<HWID_ConfigurationParameterHSelectionButton>();
            button.ButtonTitle = Host.Text(button);
            button.SelectionValueLabel = Host.Text(button);
            return (host, menu, button);
        }

        [Fact]
        public void ConfigurationButtonShowsStoresAndCyclesItsValues()
        {
            // The third value's text key has no translation, so its label shows the raw key; the
            // test uses it to check that fallback.
            var (host, menu, button) = Menu(new ConfigurationParam
            {
                key = "language",
                Title = "CONFIG_LANGUAGE",
                Values = new[] { Value("en", "LANGUAGE_ENGLISH"), Value("es", "LANGUAGE_SPANISH"), Value("xx", "NO_SUCH_TEXT") }
            });
            host.Start();
            Assert.Equal("Language", button.ButtonTitle.text);
            Assert.Equal("< English >", button.SelectionValueLabel.text);
            Assert.Equal("en", menu.GetParameter("language"));

            // Move Right and RightArrowClick both step forward one value. From "xx", the last
            // value, the next step wraps to "en", and Left from "en" wraps back to "xx". Up is
            // ignored.
            button.OnMove(new AxisEventData { moveDir = MoveDirection.Right });
            Assert.Equal("< Spanish >", button.SelectionValueLabel.text);
            Assert.Equal("es", menu.GetParameter("language"));
            button.RightArrowClick();
            Assert.Equal("< NO_SUCH_TEXT >", button.SelectionValueLabel.text);
            button.RightArrowClick();
            Assert.Equal("en", menu.GetParameter("language"));
            button.OnMove(new AxisEventData { moveDir = MoveDirection.Left });
            Assert.Equal("xx", menu.GetParameter("language"));
            button.OnMove(new AxisEventData { moveDir = MoveDirection.Up });
            Assert.Equal("xx", menu.GetParameter("language"));

            // ApplyData with an unrelated integer leaves both the label and the bound parameter as
            // they were.
            button.ApplyData(42);
            Assert.Equal("< NO_SUCH_TEXT >", button.SelectionValueLabel.text);
            Assert.Equal("language", button.CurrentParameter.key);
        }

        [Fact]
        public void ConfigurationButtonPublishesOnSelectAndMinusOneWhenMenuHoldsAnother()
        {
            var (host, menu, button) = Menu(new ConfigurationParam { key = "language", Title = "CONFIG_LANGUAGE", Values = new[] { Value("en", "LANGUAGE_ENGLISH") } });
            host.Start();
            var published = new List<string>();
            var hub = host.Resolve<EventHub>();
            hub.Subscribe<ConfigurationParam>(p => published.Add(p.key));
            hub.Subscribe<ConfigurationParamValue>(v => published.Add(v.Value));

            // Each OnSelect publishes the parameter and then its current value. Once the menu
            // holds "es", which is not in the value list, the published value is "-1". The last
            // assert shows the parameter's own first value stays "en", so the "-1" is not written
            // into the list.
            button.OnSelect(new BaseEventData());
            menu.StoreParameter("language", "es");
            button.OnSelect(new BaseEventData());
            Assert.Equal(new[] { "language", "en", "language", "-1" }, published);
            Assert.Equal("en", button.CurrentParameter.Values[0].Value);
        }

        [Fact]
        public void ExitActionSendsExitStartsTheProgramAndQuits()
        {
            // The launcher sits in the temp root, one level above Application.dataPath, and the
            // exit action resolves the relative Path "launcher.sh" there. The script writes its
            // first argument to a "launched" file beside itself. Without the user-execute bit it
            // could not be started.
            var root = Directory.CreateTempSubdirectory().FullName;
            Application.dataPath = Path.Combine(root, "Data");
            var launcher = Path.Combine(root, "launcher.sh");
            File.WriteAllText(launcher, "#!/bin/sh\necho \"$1\" > \"$(dirname \"$0\")/launched\"\n");
            File.SetUnixFileMode(launcher, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var (host, _, button) = Menu(new ConfigurationParam { key = "exit", Title = "CONFIG_EXIT", ButtonAction = "0", Path = "launcher.sh", Argument = "--menu" });
            host.Start();
            var quits = 0;
            Action onQuit = () => quits++;
            Application.quitting += onQuit;

            // Submit sends "Exit" to the simulator FSM at once, but the quit only fires on the
            // next frame.
            button.OnSubmit(new BaseEventData());
            Assert.Equal(new[] { "Exit" }, host.Resolve<FsmFactory>().GetSimulatorFsm().GetComponent<PlayMakerFSM>().ReceivedEvents);
            Assert.Equal(0, quits);
            host.Frames(1);
            Application.quitting -= onQuit;
            Assert.Equal(1, quits);

            var launched = Path.Combine(root, "launched");
            // The launched process runs on its own, so the test polls for its output for up to 100
            // × 50 ms = 5 seconds.
            for (var i = 0; i < 100 && !File.Exists(launched); i++)
            {
                Thread.Sleep(50);
            }

            Assert.Equal("--menu", File.ReadAllText(launched).Trim());
        }

        [Fact]
        public void TrainingManagerActionKeepsTheChosenFile()
        {
            var (host, _, button) = Menu(new ConfigurationParam { key = "tm", Title = "CONFIG_TRAINING_MANAGER", ButtonAction = "2" });
            host.Start();
            // The open-file dialog returns this stubbed path. It is reset to null afterwards
            // because it is static and would leak into other tests.
            SystemDialogs.OpenFileDialog.UserChoice = "/training/plan.tm";

            button.ProcessOnClick();
            // Moving or arrowing after the file is chosen must leave the chosen file on the
            // training manager service unchanged.
            button.OnMove(new AxisEventData { moveDir = MoveDirection.Left });
            button.RightArrowClick();
            SystemDialogs.OpenFileDialog.UserChoice = null;
            Assert.Equal("/training/plan.tm", ((TrainingManagerGlobalService)host.Resolve<ITrainingManagerGlobalService>()).SelectedFile);
        }

        [Fact]
        public void ExerciseParameterButtonShowsLocalizedTitleAndNamesItsObject()
        {
            var host = new Host();
            var menu = Host.Child(host.Screen(), "Menu").AddComponent<HCOM_ExerciseConfiguration>();
            // The exercise parameter key is localized into the title ("Weather"), and its
            // translated text also names the button object "Param_Weather".
            menu.ExerciseParameters = new[] { "EXERCISE_WEATHER" };
            var button = Host.Child(menu.gameObject, "Button").AddComponent<HWID_ExerciseParamHUnselectableButton>();
            button.ButtonTitle = Host.Text(button);
            host.Start();

            Assert.Equal("Weather", button.ButtonTitle.text);
            Assert.Equal("Param_Weather", button.gameObject.name);
            Assert.Same(menu, button.ParentComponent);
        }
    }
}
