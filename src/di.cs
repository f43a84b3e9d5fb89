/*
 * Finds one DirectInput controller, starts reading its buffered input on a background thread, and
 * reports each event to the main form's list box. Device search tries gamepads, then joysticks,
 * then first-person devices, and keeps the last device enumerated in the first category that has
 * any. A button event on offsets 0 to 15 sets the focused combo box's SelectedValue to that button
 * number. UI work is posted to the form's thread with BeginInvoke. Errors go to the status bar and
 * a local log file.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using SharpD = SharpDX.DirectInput;

namespace TelnoVo
{
    public class DI
    {
        /// <summary>
        /// May be null when no parent is passed and no frmMain is open; the Safe helpers then skip
        /// every UI call.
        /// </summary>
        private readonly frmMain frmMain;
        /// <summary>
        /// Stop flag for the polling loop, read on the worker thread; setting it true ends the loop
        /// after the current pass.
        /// </summary>
        public bool apagar = false;

        private SharpD.Joystick joystick = null;
        private Thread eventosControl = null;

        /// <summary>
        /// Uses the given form, or else the first open frmMain, so the class can be built without a
        /// reference at hand.
        /// </summary>
        public DI(frmMain parent)
        {
            // Keep a safe reference to the main form; avoid using it from background threads without Invoke
            this.frmMain = parent ?? Application.OpenForms.OfType<frmMain>().FirstOrDefault();
        }

        /// <summary>
        /// Call once; each call makes a new Joystick and a new polling thread.
        /// </summary>
        public void MainForJoystick()
        {
            try
            {
                var directInput = new SharpD.DirectInput();
                // Guid.Empty marks "nothing found yet"; each category search runs only while it is
                // still empty.
                var joystickGuid = Guid.Empty;

                // 1. Try to find a Gamepad
                foreach (var deviceInstance in directInput.GetDevices(SharpD.DeviceType.Gamepad, SharpD.DeviceEnumerationFlags.AllDevices))
                    joystickGuid = deviceInstance.InstanceGuid;

                // 2. If no Gamepad found, try to find a Joystick
                if (joystickGuid == Guid.Empty)
                {
                    foreach (var deviceInstance in directInput.GetDevices(SharpD.DeviceType.Joystick, SharpD.DeviceEnumerationFlags.AllDevices))
                        joystickGuid = deviceInstance.InstanceGuid;
                }

                // 3. If no Joystick found, try to find a FirstPerson device
                if (joystickGuid == Guid.Empty)
                {
                    foreach (var deviceInstance in directInput.GetDevices(SharpD.DeviceType.FirstPerson, SharpD.DeviceEnumerationFlags.AllDevices))
                        joystickGuid = deviceInstance.InstanceGuid;
                }

                // If no devices found
                if (joystickGuid == Guid.Empty)
                {
                    // Returns before any thread is started, so no polling happens without a
                    // device.
                    SafeSetSBMessage("No joystick/Gamepad found.");
                    return;
                }

                // Instantiate the joystick
                joystick = new SharpD.Joystick(directInput, joystickGuid);
                SafeSetSBMessage("Found Joystick/Gamepad with GUID: " + joystickGuid);

                // Configure buffering
                joystick.Properties.BufferSize = 128;
                // Poll and GetBufferedData need an acquired device, so this must come before the
                // thread starts.
                joystick.Acquire();

                // Start polling thread after joystick is initialized
                eventosControl = new Thread(ThreadControl) { IsBackground = true };
                eventosControl.Start();
            }
            catch (Exception ex)
            {
                // Ensure we don't crash on initialization issues
                SafeSetSBMessage("DI.Init error: " + ex.Message);
                LogException(ex);
            }
        }

        /// <summary>
        /// Worker loop: poll, drain the buffer, post UI updates, sleep 5 ms, until apagar is set or
        /// an exception ends it.
        /// </summary>
        private void ThreadControl()
        {
            try
            {
                while (!apagar)
                {
                    // Wait until a joystick is available
                    if (joystick == null)
                    {
                        Thread.Sleep(50);
                        continue;
                    }

                    // Poll events from joystick
                    joystick.Poll();
                    var datas = joystick.GetBufferedData();

                    // Each buffered entry is one state change, so a press and its release arrive
                    // as two entries.
                    foreach (var data in datas)
                    {
                        // Declared inside the loop, so each posted lambda captures its own copy;
                        // -1 means the offset is not a button.
                        int btnId = -1;

                        // UI updates must marshal to UI thread
                        SafeBeginInvoke(() =>
                        {
                            try
                            {
                                frmMain.lstButtons.Items.Add(data.ToString());
                                frmMain.lstButtons.Refresh();
                                frmMain.Refresh();
                            }
                            catch { /* suppress UI errors */ }
                        });

                        // Evaluate which button was pressed
                        switch (data.Offset)
                        {
                            case SharpD.JoystickOffset.Buttons0: btnId = 0; break;
                            case SharpD.JoystickOffset.Buttons1: btnId = 1; break;
                            case SharpD.JoystickOffset.Buttons2: btnId = 2; break;
                            case SharpD.JoystickOffset.Buttons3: btnId = 3; break;
                            case SharpD.JoystickOffset.Buttons4: btnId = 4; break;
                            case SharpD.JoystickOffset.Buttons5: btnId = 5; break;
                            case SharpD.JoystickOffset.Buttons6: btnId = 6; break;
                            case SharpD.JoystickOffset.Buttons7: btnId = 7; break;
                            case SharpD.JoystickOffset.Buttons8: btnId = 8; break;
                            case SharpD.JoystickOffset.Buttons9: btnId = 9; break;
                            case SharpD.JoystickOffset.Buttons10: btnId = 10; break;
                            case SharpD.JoystickOffset.Buttons11: btnId = 11; break;
                            case SharpD.JoystickOffset.Buttons12: btnId = 12; break;
                            case SharpD.JoystickOffset.Buttons13: btnId = 13; break;
                            case SharpD.JoystickOffset.Buttons14: btnId = 14; break;
                            case SharpD.JoystickOffset.Buttons15: btnId = 15; break;
                        }

                        // Assign the button only if a combo box has focus
                        if (btnId >= 0 && btnId <= 15)
                        {
                            SafeBeginInvoke(() =>
                            {
                                try
                                {
                                    // The focus check runs on the UI thread when the posted action
                                    // executes, not when the event was read.
                                    if (frmMain.ActiveControl is ComboBox combo)
                                    {
                                        frmMain.lstButtons.Items.Add(frmMain.ActiveControl.Name + "|" + data.Value + "|" + btnId);
                                        // For a data-bound combo box this selects the item whose
                                        // value equals the button number; the list box line
                                        // records control name, raw value and button.
                                        combo.SelectedValue = btnId;
                                        frmMain.Refresh();
                                    }
                                }
                                catch { /* suppress UI errors */ }
                            });
                        }
                    }

                    // Small delay to reduce CPU usage
                    Thread.Sleep(5);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop for good; MainForJoystick has to be called again to
                // resume reading.
                SafeSetSBMessage("DI.Thread error: " + ex.Message);
                LogException(ex);
            }
        }

        // Marshal UI calls safely
        private void SafeBeginInvoke(Action action)
        {
            try
            {
                if (frmMain == null || frmMain.IsDisposed) return;
                // Calls made before the handle exists are silently dropped, not queued.
                if (frmMain.IsHandleCreated)
                    frmMain.BeginInvoke(new MethodInvoker(() => action()));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        // Update a status bar/message on the UI
        private void SafeSetSBMessage(string message)
        {
            try
            {
                if (frmMain == null || frmMain.IsDisposed) return;
                if (frmMain.IsHandleCreated)
                    frmMain.BeginInvoke(new MethodInvoker(() => frmMain.setSBMessage(message)));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        // Simple file log in %LOCALAPPDATA%\TelnoVo\di_errors.log
        private void LogException(Exception ex)
        {
            try
            {
                var folder = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "TelnoVo");
                // CreateDirectory does nothing if the folder already exists.
                System.IO.Directory.CreateDirectory(folder);
                var file = System.IO.Path.Combine(folder, "di_errors.log");
                // Each entry holds a UTC round-trip timestamp, the exception type and message,
                // then its stack trace.
                System.IO.File.AppendAllText(file,
                    $"[{DateTime.UtcNow:O}] {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}");
            }
            catch
            {
                // never throw from logger
            }
        }
    }
}
