// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Text inputs are plain TextBoxes (posted under their UniqueID like any <input type="text">). A numeric box
// reads its Value from the posted text, kept within MinValue..MaxValue. The input manager only carries the
// client-side validation settings and renders nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadInputControl : TextBox
    {
        /// <summary>
        /// Skin and EnableEmbeddedSkins are only stored and change nothing in what this stub
        /// renders, whereas in Telerik's controls they choose the skin and whether its built-in
        /// stylesheet is loaded.
        /// </summary>
        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; } = true;
        public string EmptyMessage { get; set; }
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!string.IsNullOrEmpty(EmptyMessage)) writer.AddAttribute("placeholder", EmptyMessage);
        }
    }

    public partial class RadTextBox : RadInputControl { }

    public partial class NumberFormat
    {
        public string GroupSeparator { get; set; } = ",";
    }

    public partial class RadNumericTextBox : RadInputControl
    {
        public double MinValue { get; set; } = double.MinValue;
        public double MaxValue { get; set; } = double.MaxValue;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public NumberFormat NumberFormat { get; } = new NumberFormat();

        public double? Value
        {
            get
            {
                double d;
                string text = (Text ?? "").Replace(NumberFormat.GroupSeparator ?? ",", "");
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && !double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d)) return null;
                return Math.Min(MaxValue, Math.Max(MinValue, d));
            }
            set { Text = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : ""; }
        }

    }

    public partial class TargetInput
    {
        public TargetInput() { }
        public TargetInput(string controlId, bool enabled) { ControlID = controlId; Enabled = enabled; }
        public string ControlID { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public partial class InputSettingClientEvents
    {
        public string OnValidating { get; set; }
    }

    public partial class InputSettingValidation
    {
    }

    public abstract partial class InputSetting
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<TargetInput> TargetControls { get; } = new List<TargetInput>();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public InputSettingClientEvents ClientEvents { get; } = new InputSettingClientEvents();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public InputSettingValidation Validation { get; } = new InputSettingValidation();
    }

    public partial class TextBoxSetting : InputSetting { }

    public partial class NumericTextBoxSetting : InputSetting
    {
    }

    public partial class RegExpTextBoxSetting : InputSetting
    {
    }

    [ParseChildren(true, "InputSettings"), PersistChildren(false)]
    public partial class RadInputManager : Control
    {
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public List<InputSetting> InputSettings { get; } = new List<InputSetting>();

        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; } = true;
        public string EmptyMessage { get; set; }
        protected override void Render(HtmlTextWriter writer) { }
    }
}
