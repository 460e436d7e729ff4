namespace ZwRibbonControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using ZwRibbonBase;
    using ZwRibbonSupport;

    /// <summary>
    /// Find box of the ribbon: Enter in TxtFind, or its button, raises FindTextClickEvent for the
    /// owner, which runs the typed text as a command; with no owner attached the control runs it
    /// through the host itself.
    /// </summary>
    public class ZwUCFindText : UserControl
    {
        public delegate void FindTextClickHandle(object sender, ZwWpfEventArgs e);

        public event FindTextClickHandle FindTextClickEvent;

        public TextBox TxtFind;

        public ZwUCFindText()
        {
            this.TxtFind = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            this.TxtFind.KeyDown += new KeyEventHandler(this.TxtFind_KeyDown);
            // A magnifier: a ring with a handle.
            Button btnFind = new Button
            {
                Width = 22,
                Focusable = false,
                Content = new Path
                {
                    Data = Geometry.Parse("M5,1 A4,4 0 1 1 4.99,1 M8,8 L12,12"),
                    Stroke = Brushes.Black,
                    StrokeThickness = 1.5
                }
            };
            btnFind.Click += new RoutedEventHandler(this.BtnFind_Click);
            DockPanel.SetDock(btnFind, Dock.Right);
            DockPanel panel = new DockPanel { Height = 22 };
            panel.Children.Add(btnFind);
            panel.Children.Add(this.TxtFind);
            this.Content = panel;
        }

        private void TxtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.OnFindTextClick();
                e.Handled = true;
            }
        }

        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {
            this.OnFindTextClick();
        }

        protected virtual void OnFindTextClick()
        {
            if (this.FindTextClickEvent != null)
            {
                this.FindTextClickEvent(this, new ZwWpfEventArgs(this.TxtFind.Text));
            }
            else if (!string.IsNullOrEmpty(this.TxtFind.Text))
            {
                ZwNetBase.ExecuteCommand(this.TxtFind.Text);
            }
        }
    }
}
