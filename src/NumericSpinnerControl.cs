/*
 * A numeric spin box built on RangeBase. The template's text box is bound two-way to Value with a
 * fixed-decimal format, and key filtering plus per-edit checks keep its text a number within
 * Minimum..Maximum. Pressing Enter or leaving the box commits the text to Value and raises
 * KeyEnterEvent. The repeat buttons never change Value themselves; they only raise
 * UpArrowClickEvent or DownArrowClickEvent with the current text, so stepping is left to
 * subscribers. The IZwWpfMsg members pass sends and posts to the shared message center, turn
 * MSG_Destroy into DestroyEvent and pass every other message to MessageProcudureEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Media;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Templates should name these parts. OnApplyTemplate looks each one up and skips any that is
    /// missing or of another type.
    /// </summary>
    [TemplatePart(Name = ElementNumericTextBox, Type = typeof(TextBox)),
    TemplatePart(Name = ElementDecrementButton, Type = typeof(RepeatButton)),
    TemplatePart(Name = ElementIncrementButton, Type = typeof(RepeatButton))]
    public class NumericSpinnerControl : RangeBase, IZwWpfMsg
    {
        private const string ElementNumericTextBox = "PART_NumericTextBox";
        private const string ElementIncrementButton = "PART_IncrementButton";
        private const string ElementDecrementButton = "PART_DecrementButton";       
        private const string pattern_integer = "^[0-9]*$";
        /// <summary>
        /// Allows digits with at most one point anywhere, so "", "12.", ".5" and "3.25" all match.
        /// It is used only by txtDouble_TextChanged.
        /// </summary>
        private const string pattern_decimal = "^[0-9]*[.]?[0-9]*$";
        /// <summary>
        /// Lower bound for IncrementValue. The validate and coerce callbacks registered in the
        /// static constructor both compare against it.
        /// </summary>
        private static double MIN_INTERVAL = (1e-10);
        private static double DEFAULT_INTERVAL = 1;
        private TextBox numericTextBox;
        private RepeatButton incrementButton;
        private RepeatButton decrementButton;
        /// <summary>
        /// Last text that matched pattern_decimal in txtDouble_TextChanged. It is restored when an
        /// edit stops matching, and it is null until the first match.
        /// </summary>
        private string strDoublebak;

        /// <summary>
        /// Number of decimals shown. OnApplyTemplate reads it once into the binding's format, while
        /// the TextChanged clamping reads it on every edit.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty;
        public static readonly DependencyProperty IncrementValueProperty;

        public int Precision { get { return (int)GetValue( PrecisionProperty); } set { SetValue( PrecisionProperty, value);} }
        public double IncrementValue { get { return (double)GetValue( IncrementValueProperty);} set { SetValue( IncrementValueProperty, value);} }

        //控件消息传递
        public delegate void DestroyHandle(object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event DestroyHandle DestroyEvent;

        public delegate void UpArrowClickHandle(object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event UpArrowClickHandle UpArrowClickEvent;

        public delegate void DownArrowClickHandle(object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event DownArrowClickHandle DownArrowClickEvent;

        public delegate void KeyEnterHandle(object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event KeyEnterHandle KeyEnterEvent;

        public delegate void MessageProcudureHandle(object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event MessageProcudureHandle MessageProcudureEvent;

        protected virtual void OnDestroy(ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (DestroyEvent != null)
            {
                DestroyEvent(this, e);
            }
        }

        protected virtual void OnUpArrowClick(ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (UpArrowClickEvent != null)
            {
                UpArrowClickEvent(this, e);
            }
        }

        protected virtual void OnDownArrowClick(ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (DownArrowClickEvent != null)
            {
                DownArrowClickEvent(this, e);
            }
        }

        protected virtual void OnKeyEnter(ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (KeyEnterEvent != null)
            {
                KeyEnterEvent(this, e);
            }
        }

        protected virtual void OnMessageProcudure(ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (MessageProcudureEvent != null)
            {
                MessageProcudureEvent(this, e);
            }
        }

        /// <summary>
        /// Runs as a ValidateValueCallback, so WPF rejects any IncrementValue below 1e-10,
        /// including 0 and negatives, before coercion runs. The cast also needs a boxed double.
        /// </summary>
        private static bool isValidInterval(object value) { double nDiff = (Double)value; return (nDiff >= MIN_INTERVAL); }

        /// <summary>
        /// Coercion raises any value below MIN_INTERVAL to MIN_INTERVAL and passes the rest through
        /// unchanged.
        /// </summary>
        private static object CoerceInterval( System.Windows.DependencyObject d, object value) 
        {
            double val = (Double)value; 
            if (val < MIN_INTERVAL)
            { 
                return MIN_INTERVAL;
            } 
            else 
            { 
                return val; 
            } 
        }

        protected static void OnIntervalTimeChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// The static field initializers run before this body, so Register receives 1 as
        /// IncrementValue's default. Precision defaults to 2. The DefaultStyleKey override makes
        /// WPF look up the implicit style keyed by this type.
        /// </summary>
        static NumericSpinnerControl()
        {
            PrecisionProperty = DependencyProperty.Register("Precision", typeof(int), typeof(NumericSpinnerControl), new PropertyMetadata(2));
            IncrementValueProperty =
                DependencyProperty.Register("IncrementValue",
                                            typeof(double),
                                            typeof(NumericSpinnerControl),
                                            new FrameworkPropertyMetadata(DEFAULT_INTERVAL,
                                                    new PropertyChangedCallback(OnIntervalTimeChanged), new CoerceValueCallback(CoerceInterval)), 
                                            new ValidateValueCallback(isValidInterval));


            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericSpinnerControl), new FrameworkPropertyMetadata(typeof(NumericSpinnerControl)));
        }

        /// <summary>
        /// Handlers are attached to whichever parts the current template supplies. numericTextBox
        /// must be found here before the buttons are clicked, because their handlers read its text.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.numericTextBox = this.GetTemplateChild(ElementNumericTextBox) as TextBox;
            if (numericTextBox != null)
            {
                Binding numericBinding = new Binding("Value");
                numericBinding.Source = this;
                numericBinding.Mode = BindingMode.TwoWay;
                // The format is fixed when the template is applied. Example: Precision 2 gives
                // "{0:F2}", so Value 3 shows as "3.00". TextBox.Text pushes back to Value on
                // LostFocus by default.
                numericBinding.StringFormat = "{0:F" + this.Precision + "}";
                numericTextBox.SetBinding(TextBox.TextProperty, numericBinding);
                numericTextBox.HorizontalContentAlignment = HorizontalAlignment.Left;
                numericTextBox.Background = new SolidColorBrush(Colors.White);
                // KeyDown filters keystrokes before they reach the text. TextChanged then checks
                // the resulting text, which also catches pasted input.
                numericTextBox.KeyDown += NumericSpinnerControl_KeyDown;
                this.numericTextBox.TextChanged += numericTextBox_TextChanged;
                numericTextBox.KeyUp += numericTextBox_KeyUp;
                numericTextBox.IsKeyboardFocusWithinChanged +=numericTextBox_IsKeyboardFocusWithinChanged;
            }

            this.incrementButton = this.GetTemplateChild(ElementIncrementButton) as RepeatButton;
            if (this.incrementButton != null)
            {
                this.incrementButton.Click +=incrementButton_Click;
            }

            this.decrementButton = this.GetTemplateChild(ElementDecrementButton) as RepeatButton;
            if (this.decrementButton != null)
            {
                this.decrementButton.Click +=decrementButton_Click;
            }
        }

        /// <summary>
        /// Last committed text, starting as "1000". It is restored when the box is left empty or
        /// holds no number, such as a lone decimal point.
        /// </summary>
        string PriviourValue = "1000";
        /// <summary>
        /// Losing focus commits like Enter does. A box without a number falls back to
        /// PriviourValue, then the text is parsed into Value, KeyEnterEvent is raised and the text
        /// is remembered.
        /// </summary>
        private void numericTextBox_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
            {
                double dValue;
                if (!double.TryParse(this.numericTextBox.Text, out dValue))
                {
                    this.numericTextBox.Text = PriviourValue;
                }
                // The fallback guarantees parseable text only if PriviourValue itself parses.
                // RangeBase keeps the assigned Value within Minimum..Maximum.
                this.Value = double.Parse(this.numericTextBox.Text);
                this.OnKeyEnter(new ZwWpfEventArgs(this.numericTextBox.Text));
                this.PriviourValue = this.numericTextBox.Text;
            }
        }

        /// <summary>
        /// Performs the same commit steps as losing focus. Enter does not move focus, so leaving
        /// the box afterwards commits again and raises KeyEnterEvent a second time.
        /// </summary>
        private void numericTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                double dValue;
                if (!double.TryParse(this.numericTextBox.Text, out dValue))
                {
                    this.numericTextBox.Text = PriviourValue;
                }
                this.Value = double.Parse(this.numericTextBox.Text);
                this.OnKeyEnter(new ZwWpfEventArgs(this.numericTextBox.Text));
                this.PriviourValue = this.numericTextBox.Text;

            }
        }

        /// <summary>
        /// Only reports the click with the current text and leaves Value unchanged. Because
        /// RepeatButton repeats Click while held, the event fires repeatedly.
        /// </summary>
        private void incrementButton_Click(object sender, RoutedEventArgs e)
        {
            this.OnUpArrowClick(new ZwWpfEventArgs(this.numericTextBox.Text));
        }

        private void decrementButton_Click(object sender, RoutedEventArgs e)
        {
            this.OnDownArrowClick(new ZwWpfEventArgs(this.numericTextBox.Text));
        }

        /// <summary>
        /// Lets through only numpad digits, the numpad decimal key, and top-row digits or period
        /// when the modifiers are not exactly Shift. Any other key that reaches this handler is
        /// marked handled. A point is refused whenever the text already contains one anywhere, even
        /// inside a selection that typing would replace.
        /// </summary>
        private void NumericSpinnerControl_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal)
            {
                if (textBox.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
            else
            {
                if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.OemPeriod)
                {
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                    {
                        if (textBox.Text.Contains(".") && e.Key == Key.OemPeriod)
                        {
                            e.Handled = true;
                            return;
                        }
                        e.Handled = false;
                        return;
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reverts the text to strDoublebak and moves the caret to the end whenever the new text
        /// fails pattern_decimal. Otherwise it records the text as the new fallback.
        /// </summary>
        private void txtDouble_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox inputContro = sender as TextBox;
            Match match_double = Regex.Match(inputContro.Text, pattern_decimal);
            if (!match_double.Success)
            {
                inputContro.Text = strDoublebak;
                inputContro.SelectionStart = inputContro.Text.Length;
            }
            else
            {
                strDoublebak = inputContro.Text;
            }
        }

        /// <summary>
        /// Only the first change is checked, and only when text was added. Deletions are never
        /// checked here. Unparseable input has its inserted characters removed, with the caret left
        /// at the insertion point. Out-of-range input is replaced by the bound at Precision
        /// decimals. Example: with Maximum 100 and Precision 2, typing up to 150 gives "100.00"
        /// with the caret at 3, the length of "150". Input below Minimum is replaced only once it
        /// is as long as Minimum's text, so with Minimum 10 the 5 of 50 can be typed; a shorter
        /// value is raised to Minimum by Value's range when it is committed. The replacement text
        /// parses and sits in range, so the nested TextChanged it raises changes nothing.
        /// </summary>
        private void numericTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox inputContro = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            // Offset is where the first change begins. It is the point where inserted characters
            // are removed and where the caret is placed.
            int offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(inputContro.Text, out num))
                {
                    // Example: typing "." into an empty box gives ".", which does not parse, so
                    // the point is removed and the caret goes back to 0. Typing "0." parses and is
                    // kept.
                    inputContro.Text = inputContro.Text.Remove(offset, changes[0].AddedLength);
                    inputContro.Select(offset, 0);
                }
                else if (num > Maximum)
                {
                    inputContro.Text = Maximum.ToString("F" + this.Precision.ToString());
                    inputContro.Select(num.ToString().Length, 0);
                }
                else if (num < Minimum && inputContro.Text.Length >= Minimum.ToString("F" + this.Precision.ToString()).Length)
                {
                    inputContro.Text = Minimum.ToString("F" + this.Precision.ToString());
                    inputContro.Select(num.ToString().Length, 0);
                }
            }
        }

        /// <summary>
        /// Clamps parseable text to Maximum or Minimum using plain ToString, without Precision
        /// decimals. Example: Maximum 100 and text "150" give "100" with the caret at 3, the length
        /// of "150".
        /// </summary>
        private void numericTextBox_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox inputContro = sender as TextBox;
            double num = 0;
            if (Double.TryParse(inputContro.Text, out num))
            {
                if (num > Maximum)
                {
                    inputContro.Text = Maximum.ToString();
                    inputContro.Select(num.ToString().Length, 0);
                }
                else if (num < Minimum)
                {
                    inputContro.Text = Minimum.ToString();
                    inputContro.Select(num.ToString().Length, 0);
                }
            }
        }

        #region IZwRibbonMsg 成员
        /// <summary>
        /// Captured from ZwWpfHelp.m_MsgCenter when the control is constructed. SendMessage and
        /// PostMessage use this copy, while UnRegMessage and ReRegistObject read the static each
        /// time.
        /// </summary>
        private ZwRibbonBase.CWpfMessageCenter m_MsgCenter = ZwRibbonBase.ZwWpfHelp.m_MsgCenter;
        /// <summary>
        /// Message types to subscribe to. AddSubMessage appends without checking for duplicates,
        /// and each entry is passed to the center by ReRegistObject and UnRegMessage.
        /// </summary>
        protected List<ZwRibbonBase.MsgType> m_subMessages = new List<ZwRibbonBase.MsgType>();
        /// <summary>
        /// Registration range, -1 until SetRegMessage is called. ReRegistObject passes both values
        /// to RegistObject.
        /// </summary>
        protected int iMinRegMessage = -1;
        protected int iMaxRegMessage = -1;
        /// <summary>
        /// Opaque handle that is only stored by setProxy and returned by getProxy.
        /// </summary>
        private IntPtr m_pProxy;

        /// <summary>
        /// The cast routes to the public five-argument SendMessage with this control as sender. The
        /// three-argument overload passes a null target.
        /// </summary>
        protected void SendMessage( object oTarget, ZwRibbonBase.MsgType nId, object wParam, object lParam)
        {
            ((ZwRibbonBase.IZwWpfMsg)this).SendMessage( this, oTarget, nId, wParam, lParam);
        }
        protected void SendMessage( ZwRibbonBase.MsgType nId, object wParam, object lParam)
        {
            SendMessage( null, nId, wParam, lParam);
        }

        public void SendMessage( object sender, object oTarget, ZwRibbonBase.MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.SendMessage( sender, oTarget, nId, wParam, lParam);
        }


        public void PostMessage( object sender, object oTarget, ZwRibbonBase.MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.PostMessage( sender, oTarget, nId, wParam, lParam );
        }


        /// <summary>
        /// Entry point for messages delivered by the center. MSG_Destroy raises DestroyEvent with
        /// null data; every other type is packed into a ZwWpfMessage with both parameters and
        /// raised through MessageProcudureEvent.
        /// </summary>
        public void OnMessage( ZwRibbonBase.MsgType nId, object wParam, object lParam)
        {
            if (nId == ZwRibbonBase.MsgType.MSG_Destroy)
            {
                OnDestroy(new ZwWpfEventArgs(null));
            }
            else
            {
                ZwRibbonBase.ZwWpfMessage m;
                m.type = nId;
                m.wParam = wParam;
                m.lParam = lParam;
                //本代码里消息包含Click/KeyEneter事件
                OnMessageProcudure(new ZwRibbonBase.ZwWpfEventArgs(m));
            }
        }


        public IntPtr getProxy()
        {
            return m_pProxy;
        }

        public void setProxy( IntPtr pProxy)
        {
            m_pProxy = pProxy;
        }

        public void SetRegMessage( int iMin, int iMax)
        {
            iMinRegMessage = iMin;
            iMaxRegMessage = iMax;
        }

        public void GetRegMessage( out int iMin, out int iMax)
        {
            iMin = iMinRegMessage;
            iMax = iMaxRegMessage;
        }

        public void AddSubMessage( ZwRibbonBase.MsgType msg)
        {
            m_subMessages.Add( msg);
        }

        public List<ZwRibbonBase.MsgType> SubMessages
        {
            get
            {
                return m_subMessages;
            }
        }

        /// <summary>
        /// Unsubscribes each listed type, then unregisters the object. m_subMessages and the range
        /// are kept, so ReRegistObject can subscribe and register again.
        /// </summary>
        public void UnRegMessage()
        {
            foreach ( ZwRibbonBase.MsgType msg in m_subMessages)
            {
                ZwRibbonBase.ZwWpfHelp.m_MsgCenter.UnSubscribeMsg( this, msg );
            }
            ZwRibbonBase.ZwWpfHelp.m_MsgCenter.UnRegist( this );
        }

        public void ReRegistObject()
        {
            foreach ( ZwRibbonBase.MsgType msg in m_subMessages)
            {
                ZwRibbonBase.ZwWpfHelp.m_MsgCenter.SubscribeMsg( this, msg );
            }
            ZwRibbonBase.ZwWpfHelp.m_MsgCenter.RegistObject( this, iMinRegMessage, iMaxRegMessage );
        }
        #endregion
    }
    
}
