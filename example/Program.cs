/*
 * Builds a form with a CynoLio control docked at the top, holding a radial gauge and a horizontal
 * linear gauge, and a bullet graph that fills the rest. It then runs the form and returns 0, or
 * returns 1 after writing a LicenseException message to standard error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.CynoLio.Example
{
    /// <summary>
    /// Puts a CynoLio control with a radial and a linear gauge, and a bullet graph, on a form.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main()
        {
            // Visual styles must be enabled before any window is created, so this call comes
            // before the form is built.
            Application.EnableVisualStyles();
            try
            {
                Application.Run(CreateForm());
                return 0;
            }
            catch (LicenseException e)
            {
                // The licence check of the controls always refuses in this build.
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        static Form CreateForm()
        {
            var form = new Form { Text = "CynoLio example", ClientSize = new Size(640, 420) };

            var gauges = new CynoLio { Dock = DockStyle.Top, Height = 300 };
            gauges.Gauges.Add(CreateGauge(new C1RadialGauge(), 40));
            var linear = new C1LinearGauge { Orientation = CynoLioOrientation.Horizontal };
            linear.Viewport.Y = -50;
            gauges.Gauges.Add(CreateGauge(linear, 70));
            form.Controls.Add(gauges);

            var bullet = new C1BulletGraph { Dock = DockStyle.Fill, Minimum = 0, Maximum = 100, Value = 55, Target = 80 };
            form.Controls.Add(bullet);
            return form;
        }

        /// <summary>
        /// Gives both gauges the same 0..100 scale, then adds a range, marks and labels to the
        /// gauge it is passed and returns that same instance, so the call can sit inside Add.
        /// </summary>
        static CynoLioBase CreateGauge(CynoLioBase gauge, double value)
        {
            gauge.Minimum = 0;
            gauge.Maximum = 100;
            gauge.Value = value;
            // The extra pointer shows half of the main value: 40 gives 20, and 70 gives 35.
            gauge.MorePointers.Add(new CynoLioPointer { Value = value / 2 });
            gauge.Decorators.Add(new CynoLioRange { From = 70, To = 100 });
            // Marks every 10 and labels every 20 give 11 marks and 6 labels over the scale.
            gauge.Decorators.Add(new CynoLioMarks { From = 0, To = 100, Interval = 10 });
            gauge.Decorators.Add(new CynoLioLabels { From = 0, To = 100, Interval = 20 });
            return gauge;
        }
    }
}
