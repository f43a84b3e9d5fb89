/*
 * Drives frmMain end to end under xUnit: each test writes device lines into a temporary file,
 * points DIRECTINPUT_STUB at it, shows the form and pumps the message loop until the status label
 * or list box reaches an expected state. Appending lines later stands for controller input between
 * polls, while emptying or deleting the file makes the device or its start fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TelnoVo.Tests
{
    // Each test shows a real frmMain over a device file that it writes for the DirectInput stand-in.
    public class JobTests : IDisposable
    {
        private const string Gamepad = "Gamepad 6f1d2b61-d5a0-11cf-bfc7-444553540000\n";
        /// <summary>
        /// GetTempFileName creates an empty file, so the path exists until Show overwrites it or a
        /// test deletes it.
        /// </summary>
        private readonly string pad = Path.GetTempFileName();

        public void Dispose() => File.Delete(pad);

        private frmMain Show(string devices, Func<frmMain, bool> until)
        {
            File.WriteAllText(pad, devices);
            // Set before Show, since a DirectInput reads the variable only when it is constructed.
            Environment.SetEnvironmentVariable("DIRECTINPUT_STUB", pad);
            var form = new frmMain();
            form.Show();
            // The result of Until is ignored, so a form that never reaches the state is still
            // returned after five seconds and the caller's asserts decide.
            Until(() => until(form));
            return form;
        }

        private static bool Until(Func<bool> done, int milliseconds = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            // DoEvents lets the form run Load and queued UI updates on this thread while waiting;
            // done is checked again after the deadline so a state reached during the last sleep
            // still counts.
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        private static bool Found(frmMain form) => form.lblStatus.Text.StartsWith("Found");

        private string Status(string devices)
        {
            // Waits for any status text, so a run that sets none gives an empty string after the
            // five-second limit.
            var form = Show(devices, f => f.lblStatus.Text != "");
            form.Close();
            return form.lblStatus.Text;
        }

        [Fact]
        public void FindsGamepadElseJoystickElseFirstPersonOrSaysNone()
        {
            // The expected GUID is the last gamepad line, so a gamepad wins over the joystick and
            // a later gamepad over an earlier one; the blank line is skipped.
            Assert.Equal("Found Joystick/Gamepad with GUID: 00000000-0000-0000-0000-000000000003",
                Status("Joystick 00000000-0000-0000-0000-000000000001\nGamepad 00000000-0000-0000-0000-000000000002\n\nGamepad 00000000-0000-0000-0000-000000000003\n"));
            Assert.Equal("Found Joystick/Gamepad with GUID: 00000000-0000-0000-0000-000000000004",
                Status("FirstPerson 00000000-0000-0000-0000-000000000004\n"));
            // An empty file means no devices at all.
            Assert.Equal("No joystick/Gamepad found.", Status(""));
        }

        [Fact]
        public void ListsEveryEntry()
        {
            var form = Show(Gamepad, Found);
            // Appended after the device is found, so both lines arrive as new entries at a later
            // Poll.
            File.AppendAllText(pad, "Buttons3 128\nX 65535\n");
            Assert.True(Until(() => form.lstButtons.Items.Contains("Offset: X, Value: 65535")));
            Assert.Contains("Offset: Buttons3, Value: 128", form.lstButtons.Items.Cast<object>());
            form.Close();
        }

        [Fact]
        public void AssignsPressedButtonToFocusedComboBoxOnly()
        {
            var form = Show(Gamepad, Found);
            form.ActiveControl = form.cmbAction2;
            File.AppendAllText(pad, "Buttons5 128\n");
            // The assignment line joins control name, value and button number, as in
            // cmbAction2|128|5, while cmbAction1 keeps its first item, Id 0.
            Assert.True(Until(() => form.lstButtons.Items.Contains("cmbAction2|128|5")));
            Assert.Equal(5, form.cmbAction2.SelectedValue);
            Assert.Equal(0, form.cmbAction1.SelectedValue);

            form.ActiveControl = form.lstButtons;
            // Y is written after Buttons2, so once Y is listed Buttons2 has been read too.
            File.AppendAllText(pad, "Buttons2 128\nY 7\n");
            Assert.True(Until(() => form.lstButtons.Items.Contains("Offset: Y, Value: 7")));
            Assert.Contains("Offset: Buttons2, Value: 128", form.lstButtons.Items.Cast<object>());
            Assert.DoesNotContain("lstButtons|128|2", form.lstButtons.Items.Cast<object>());
            form.Close();
        }

        [Fact]
        public void AssignsEachButtonOfOnePollItsOwnId()
        {
            var form = Show(Gamepad, Found);
            form.ActiveControl = form.cmbAction2;
            File.AppendAllText(pad, "Buttons5 128\nButtons7 128\nX 500\n");
            Assert.True(Until(() => form.lstButtons.Items.Contains("Offset: X, Value: 500")));
            // Keeps pumping for 300 ms so any late or duplicate assignment lines show up before
            // the check.
            Until(() => false, 300);
            Assert.Equal(new object[] { "cmbAction2|128|5", "cmbAction2|128|7" }, form.lstButtons.Items.Cast<string>().Where(i => i.Contains("|")));
            Assert.Equal(7, form.cmbAction2.SelectedValue);
            form.Close();
        }

        [Fact]
        public void StopsPollingWhenTheWindowCloses()
        {
            var form = Show(Gamepad, Found);
            form.Close();
            Assert.True(form.di.apagar);

            form = Show(Gamepad, Found);
            // Setting apagar directly and sleeping 100 ms gives polling time to stop before the
            // press is appended; nothing may then be listed within half a second.
            form.di.apagar = true;
            Thread.Sleep(100);
            File.AppendAllText(pad, "Buttons1 128\n");
            Assert.False(Until(() => form.lstButtons.Items.Count > 0, 500));
            form.Close();
        }

        [Fact]
        public void ReportsAndLogsInitAndPollingErrors()
        {
            var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelnoVo", "di_errors.log");
            // Only log text written during this test is checked, by skipping the length the log
            // already had.
            var logged = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            File.Delete(pad);
            Environment.SetEnvironmentVariable("DIRECTINPUT_STUB", pad);
            var form = new frmMain();
            form.Show();
            Assert.True(Until(() => form.lblStatus.Text.StartsWith("DI.Init error: ")));
            Assert.Contains("System.IO.FileNotFoundException", File.ReadAllText(log).Substring(logged));
            form.Close();

            form = Show(Gamepad, Found);
            // Emptying the file removes the gamepad line, so the next Poll throws as if the
            // controller were unplugged.
            File.WriteAllText(pad, "");
            Assert.True(Until(() => form.lblStatus.Text.StartsWith("DI.Thread error: ")));
            form.Close();
        }
    }
}
