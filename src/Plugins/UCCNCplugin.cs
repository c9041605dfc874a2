using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Plugininterface;
using System.IO;
using VirtualPendant;


namespace Plugins
{
    /// <summary>
    /// Entry point that the host calls through its event methods. It owns the pendant items, the
    /// configuration and the communicator.
    /// </summary>
    public class UCCNCplugin
    {

        public readonly int Constant1;
        public readonly int Constant2;
        public readonly int Constant3;
        public readonly int Constant4;
        public readonly int Constant5;
        public readonly int Constant6;
        public readonly int Constant7;
        public readonly int Constant8;
        public readonly int Constant9;
        public readonly int Constant10;
        public readonly int Constant11;
        public readonly int Constant12;
        public readonly int Constant13;

        private bool firstLoop;

        public Entry UC;

        public StatusForm MainForm;

        public bool LoopDisabled = false;

        public bool LoopBusy = false;

        private ulong loopCounter = 0uL;

        private const ushort MessageLength = 40;

        private const ushort StatusLength = 40;

        private List<PendantButton> buttons;

        private List<PendantLed> leds;

        private List<PendantField> fields;

        private List<PendantSlider> sliders;

        private Configuration config;

        private Communicator communicator;

        private bool isMessageUpdated;
        public UCCNCplugin() {
            Constant1 = IntConstants.Get(4084);
            Constant2 = IntConstants.Get(4088);
            Constant3 = IntConstants.Get(4092);
            Constant4 = IntConstants.Get(4096);
            Constant5 = IntConstants.Get(4100);
            Constant6 = IntConstants.Get(4104);
            Constant7 = IntConstants.Get(4108);
            Constant8 = IntConstants.Get(4112);
            Constant9 = IntConstants.Get(4116);
            Constant10 = IntConstants.Get(4120);
            Constant11 = IntConstants.Get(4124);
            Constant12 = IntConstants.Get(4128);
            Constant13 = IntConstants.Get(4132);
            firstLoop = (IntConstants.Get(4136) != 0);
        }

        /// <summary>
        /// Configuration must be built before the Communicator, because the Communicator takes its
        /// USB ids, lengths and reserved bytes from it. Building the configuration also fills the item
        /// lists that are wired below.
        /// </summary>
        public void Init_event(Entry UC) {
            this.UC = UC;

            SetMessageUpdated(IntConstants.Get(3952) != 0);

            // The status form is created before the configuration, so that the configuration's
            // warnings reach the user.
            MainForm = new StatusForm(this);

            config = new Configuration(this);
            communicator = new Communicator(config.UsbVendorId, config.UsbProductId, config.DeviceFeedbackLength, config.DongleStatusLength, this, config);

            // Each list is dereferenced without a null check, so every item type must be present
            // in the configuration.
            using (var enumerator = buttons.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.SetCommunicator(communicator);
                }
            }

            using (var enumerator = sliders.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.SetCommunicator(communicator);
                }
            }

            using (var enumerator = leds.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.SetCommunicator(communicator);
                }
            }

            using (var enumerator = fields.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.SetCommunicator(communicator);
                }
            }
        }

        public Entry.Pluginproperties Getproperties_event(Entry.Pluginproperties Properties) {
            Properties.author = StringConstants.Get(3032);
            Properties.pluginname = StringConstants.Get(3051);
            Properties.pluginversion = StringConstants.Get(3092);
            return Properties;
        }

        public void Configure_event() {
            using (ConfigurationForm configurationForm = new ConfigurationForm(this)) {
                configurationForm.ShowDialog();
            }
        }

        /// <summary>
        /// A closed form cannot be shown again, so a disposed form is replaced with a new one.
        /// </summary>
        public void Startup_event() {
            if (MainForm.IsDisposed) {
                MainForm = new StatusForm(this);
            }

            MainForm.Show();
        }

        public void Showup_event() {
            if (MainForm.IsDisposed) {
                MainForm = new StatusForm(this);
            }

            MainForm.Show();
            MainForm.BringToFront();
        }

        /// <summary>
        /// Errors during close are swallowed so that plugin shutdown continues.
        /// </summary>
        public void Shutdown_event() {
            try {
                MainForm.Close();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Runs once per host cycle. It reconnects the dongle, periodically asks for the address
        /// and client status, and sends a pending message.
        /// </summary>
        public void Loop_event() {
            if (LoopDisabled) {
                return;
            }

            // LoopBusy is set at entry and reset at exit, so other code can see that a pass is in
            // progress.
            LoopBusy = IntConstants.Get(3956) != 0;

            if (firstLoop) {
                firstLoop = IntConstants.Get(3960) != 0;
            }

            try {
                // The counter wraps back to a base value past its limit. The modulo checks below
                // use it to spread requests over cycles.
                loopCounter += (ulong)IntConstants.Get(3964);
                if (loopCounter > (uint)IntConstants.Get(3968)) {
                    loopCounter = (ulong)IntConstants.Get(3972);
                }

                if (!communicator.IsDongleConnected()) {
                    SetDongleStatusOnForm(IntConstants.Get(3976) != 0);
                    SetClientStatusOnForm(IntConstants.Get(3980) != 0);

                    // Clearing the address makes it be requested again after reconnecting.
                    config.DongleAddress = null;

                    communicator.TryConnect();
                } else {
                    // The address is requested only while unknown, and only on every Nth pass.
                    if (config.DongleAddress == null && loopCounter % (ulong)IntConstants.Get(3984) == 0) {
                        byte[] addressRequest = new byte[IntConstants.Get(3992)];
                        addressRequest[IntConstants.Get(3996)] = config.RequestDongleAddress;
                        communicator.SendMessage(IntConstants.Get(3988) != 0, addressRequest);
                    }

                    SetDongleStatusOnForm(IntConstants.Get(4000) != 0);

                    if (communicator.IsClientConnected()) {
                        SetClientStatusOnForm(IntConstants.Get(4004) != 0);

                        using (var enumerator = leds.GetEnumerator()) {
                            while (enumerator.MoveNext()) {
                                enumerator.Current.Refresh();
                            }
                        }
                        using (var enumerator = fields.GetEnumerator()) {
                            while (enumerator.MoveNext()) {
                                enumerator.Current.Refresh();
                            }
                        }

                        // A pending message takes the place of the periodic status request on this
                        // pass.
                        if (isMessageUpdated) {
                            communicator.SendMessage(IntConstants.Get(4008) != 0, communicator.HostMessage);
                        } else if (loopCounter % (ulong)IntConstants.Get(4012) == 0) {
                            byte[] statusRequest = new byte[IntConstants.Get(4020)];
                            statusRequest[IntConstants.Get(4024)] = config.RequestClientStatus;
                            communicator.SendMessage(IntConstants.Get(4016) != 0, statusRequest);
                        }

                        // The flag is reset after each pass in which the client is connected.
                        SetMessageUpdated(IntConstants.Get(4028) != 0);
                    } else {
                        SetClientStatusOnForm(IntConstants.Get(4032) != 0);

                        if (loopCounter % (ulong)IntConstants.Get(4036) == 0) {
                            byte[] clientRequest = new byte[IntConstants.Get(4044)];
                            clientRequest[IntConstants.Get(4048)] = config.RequestClientStatus;
                            communicator.SendMessage(IntConstants.Get(4040) != 0, clientRequest);
                        }
                    }
                }
            } catch (Exception exception) {
                DebugMessage(exception.Message);
            }

            LoopBusy = IntConstants.Get(4052) != 0;
        }

        /// <summary>
        /// Shows an incoming message text only when the form is alive. The return value is fixed.
        /// </summary>
        public object Informplugin_event(object Message) {
            if (MainForm != null && !MainForm.IsDisposed) {
                string text = Message?.ToString();
                if (text != null) {
                    MessageBox.Show(MainForm, string.Concat(StringConstants.Get(3103), text));
                }
            }

            return StringConstants.Get(3220);
        }

        public void Informplugins_event(object Message) {
            if (MainForm != null && !MainForm.IsDisposed) {
                string text = Message?.ToString();
                MessageBox.Show(MainForm, string.Concat(StringConstants.Get(3275), text));
            }
        }

        public void Buttonpress_event(int buttonnumber, bool onscreen) {
            if (onscreen) {
                IntConstants.Get(4056);
            }
        }

        public void Textfieldclick_event(int labelnumber, bool Ismainscreen) {
            if (Ismainscreen) {
                IntConstants.Get(4060);
            }
        }

        public void Textfieldtexttyped_event(int labelnumber, bool Ismainscreen, string text) {
            if (Ismainscreen) {
                IntConstants.Get(4064);
            }
        }

        public void Cyclethreadstart_event() {
        }

        /// <summary>
        /// The list is created lazily on the first add. Until then, lookups on it will throw.
        /// </summary>
        public void AddButton(PendantButton button) {
            if (buttons == null) {
                buttons = new List<PendantButton>();
            }

            buttons.Add(button);
        }

        /// <summary>
        /// Only the first button with a matching name is changed.
        /// </summary>
        public void ModifyButton(string name, int pressedCode, int releasedCode) {
            if (buttons == null || buttons.Count == 0) {
                return;
            }

            using (var enumerator = buttons.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PendantButton current = enumerator.Current;
                    if (string.Equals(current.GetName(), name)) {
                        current.SetPressedCode(pressedCode);
                        current.SetReleasedCode(releasedCode);
                        return;
                    }
                }
            }
        }

        public void AddLed(PendantLed led) {
            if (leds == null) {
                leds = new List<PendantLed>();
            }

            leds.Add(led);
        }

        public void ModifyLed(string name, int code) {
            if (leds == null || leds.Count == 0) {
                return;
            }

            using (var enumerator = leds.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PendantLed current = enumerator.Current;
                    if (string.Equals(current.GetName(), name)) {
                        current.SetCode(code);
                        return;
                    }
                }
            }
        }

        public void AddField(PendantField field) {
            if (fields == null) {
                fields = new List<PendantField>();
            }

            fields.Add(field);
        }

        public void AddSlider(PendantSlider slider) {
            if (sliders == null) {
                sliders = new List<PendantSlider>();
            }

            sliders.Add(slider);
        }

        public void SetSliderUpdatedIndicationBit(int sliderIndex, int updatedIndicationBitIndex) {
            if (sliders == null || sliders.Count == 0) {
                return;
            }

            using (var enumerator = sliders.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PendantSlider current = enumerator.Current;
                    if (current.GetIndex() == sliderIndex) {
                        current.SetUpdatedIndicationBit(updatedIndicationBitIndex);
                        return;
                    }
                }
            }
        }

        public int GetSlidersCount() {
            if (sliders == null) {
                return IntConstants.Get(4068);
            }

            return sliders.Count;
        }

        /// <summary>
        /// Returns a table default when no button name matches. The list must be non-null.
        /// </summary>
        public int GetButtonPressedCode(string buttonName) {
            using (var enumerator = buttons.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PendantButton current = enumerator.Current;
                    if (string.Equals(current.GetName(), buttonName)) {
                        return current.GetPressedCode();
                    }
                }
            }

            return IntConstants.Get(4072);
        }

        public int GetButtonReleasedCode(string buttonName) {
            using (var enumerator = buttons.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PendantButton current = enumerator.Current;
                    if (string.Equals(current.GetName(), buttonName)) {
                        return current.GetReleasedCode();
                    }
                }
            }

            return IntConstants.Get(4076);
        }

        public int GetLedCode(string ledName) {
            using (var enumerator = leds.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PendantLed current = enumerator.Current;
                    if (string.Equals(current.GetName(), ledName)) {
                        return current.GetCode();
                    }
                }
            }

            return IntConstants.Get(4080);
        }

        public Configuration GetConfigs() {
            return config;
        }

        public void WarnUser(string warningMessage) {
            if (MainForm != null && !MainForm.IsDisposed) {
                MessageBox.Show(MainForm, warningMessage);
            }
        }

        public void DebugMessage(string message) {
            if (MainForm != null && !MainForm.IsDisposed) {
                MainForm.ShowDebugMessage(message);
            }
        }

        public void SetDongleStatusOnForm(bool status) {
            if (MainForm != null && !MainForm.IsDisposed) {
                MainForm.SetDongleStatus(status, config.DongleAddress);
            }
        }

        public void SetClientStatusOnForm(bool status) {
            if (MainForm != null && !MainForm.IsDisposed) {
                MainForm.SetClientStatus(status);
            }
        }

        public void SetMessageUpdated(bool messageUpdated) {
            isMessageUpdated = messageUpdated;
        }

        /// <summary>
        /// Items parse the feedback only when the message carries data of their kind.
        /// </summary>
        public void MessageReceivedFromClient() {
            if (PendantButton.HasButtonData(communicator.DeviceFeedback)) {
                using (var enumerator = buttons.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        enumerator.Current.ProcessMessage();
                    }
                }
            }
            if (PendantSlider.HasSliderData(communicator.DeviceFeedback)) {
                using (var enumerator = sliders.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        enumerator.Current.ProcessMessage();
                    }
                }
            }
        }

        /// <summary>
        /// LEDs are updated before fields. Both lists must be non-null.
        /// </summary>
        public void UpdateLedAndFieldValues() {
            using (var enumerator = leds.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.UpdateValue();
                }
            }

            using (var enumerator = fields.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.UpdateValue();
                }
            }
        }
    }
}
