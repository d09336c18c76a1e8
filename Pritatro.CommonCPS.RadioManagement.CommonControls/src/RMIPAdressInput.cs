using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Controls.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMIPAdressInput : XamMaskedInput
    {
        static RMIPAdressInput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMIPAdressInput), new FrameworkPropertyMetadata(typeof(RMIPAdressInput)));
        }

        public RMIPAdressInput()
        {
            this.ValueChanged += new EventHandler<EventArgs>(RMIPAdressInput_ValueChanged);
        }

        void RMIPAdressInput_ValueChanged(object sender, EventArgs e)
        {
            XamMaskedInput obj = sender as XamMaskedInput;
            // A null value is left as is. Any other value is turned into text and assigned back,
            // even when it contains no dot.
            if (obj.Value != null)
            {
                string ipAdress = obj.Value.ToString();

                string value = ipAdress;

                StringBuilder sb = new StringBuilder();

                if (!string.IsNullOrEmpty(ipAdress) && ipAdress.Contains("."))
                {
                    var splittedParts = ipAdress.Split('.');
                    if (splittedParts != null)
                    {
                        foreach (var splittedPart in splittedParts)
                        {
                            // Each non-empty part must parse as an invariant-culture integer.
                            // int.Parse also accepts surrounding spaces, so " 07" becomes "7".
                            if (!string.IsNullOrEmpty(splittedPart))
                            {
                                int partValue = int.Parse(splittedPart, CultureInfo.InvariantCulture);
                                sb.Append(partValue.ToString(CultureInfo.InvariantCulture));
                                sb.Append(".");
                            }
                            else
                            {
                                // Empty parts, as in "192..1", stay empty, so the number of dots
                                // is unchanged.
                                sb.Append(splittedPart);
                                sb.Append(".");
                            }
                        }
                    }
                    var dotIndex = sb.ToString().LastIndexOf('.');
                    value = sb.ToString().Remove(dotIndex);
                }
                // This writes Value from inside its own ValueChanged handler. Normalized text maps
                // to itself, so any further pass over it changes nothing.
                obj.Value = value;
            }
        }
    }
}
