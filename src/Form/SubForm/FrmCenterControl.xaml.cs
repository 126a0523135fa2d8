/*
 * Builds a control frame for the center board and shows it in txtCodeStr as comma-separated
 * decimal numbers. Picking a control type refills comControl with the controls CenterBoardControl
 * allows for that type. Picking the first entry of comControl rebuilds the inputs below it: three
 * number combos for types 0 and 1, a level list for type 2, and a grid of two or five byte boxes
 * for types 3 and 4. Every later change to a control, combo or box ends in buildFrame, which works
 * out the type and control codes afresh and appends the numbers held in numberBoxes. Each
 * programmatic refill of comControl is wrapped in filling, so its handler does not rebuild the
 * inputs for that refill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using DevOperate;
using AppHelper;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCenterControl.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCenterControl : FrmWinBase
    {
        DataTable dtControlTypeAndParam;
        Dictionary<string, string> languageMap;

        /// <summary>
        /// Start bytes of every frame, set again by buildFrame on each call; 0xAA and 0x7F show as
        /// 170,127.
        /// </summary>
        byte[] frameHead;
        byte frameEnd;
        /// <summary>
        /// valType is 0xFFF5 for types 0 and 1 and 0xFFF4 plus the type index from type 2 on.
        /// valControl is a fixed code for type 1, or the 1-based place of the entry chosen. Both
        /// stay 0xFFFF until buildFrame sets them.
        /// </summary>
        UInt16 valType;
        UInt16 valControl;
        /// <summary>
        /// Set while comControl is filled again, so that its SelectionChanged handler does not run
        /// for the changes the filling makes.
        /// </summary>
        private bool filling;
        /// <summary>The key of the control chosen last; the registers listed under "Reg Set" keep it.</summary>
        private string control;
        /// <summary>The boxes of the numbers the frame carries, the last made (the combos of types 0 to 2, the byte boxes of 3 and 4).</summary>
        private readonly List<System.Windows.Controls.Control> numberBoxes = new List<System.Windows.Controls.Control>();

        public FrmCenterControl()
        {
            InitializeComponent();
        }
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Every key read below must be in this map, or the Dictionary indexer throws
            // KeyNotFoundException.
            languageMap = App.MessageBag.GetMessage(currLanguage, "frmCenterControl");
            txtControlType.Text = languageMap["ControlType"]; txtControl.Text = languageMap["Control"]; txtCode.Text = languageMap["Code"];
            comControlType.addItem2ComBox(CenterBoardControl.ControlTypes, languageMap);
            // ControlType gets the default before the combo is selected, so it holds a value even
            // if no selection handler runs.
            CenterBoardControl.ControlType = CenterBoardControl.DefaultCovertControlType;
            int count = -1;
            comControlType.setSelectItem(ref count, x => x.Key == CenterBoardControl.DefaultCovertControlType);
            this.txtTitle.Text = languageMap["frmTitle"];
            gridControl.Width = 393; gridControl.Height = 170;
            this.Width = 393; this.Height = 170;
            btnClose.Content = languageMap["btCancel"];
            btnClose.SetResourceReference(Button.BackgroundProperty, "FrmButton");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            oldParamRow = null; newParamRow = null; this.Close();
        }

        private void comControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo's place is used as an index into ControlTypes, so the combo and
            // ControlTypes must list the types in the same order.
            CenterBoardControl.ControlType = CenterBoardControl.ControlTypes[comControlType.SelectedIndex];
            // Each item keeps its control's key (shown in its text, or as the key where it has none).
            filling = true;
            comControl.addItem2ComBox(CenterBoardControl.ControlList.Where(x => CenterBoardControl.TypeDescs[CenterBoardControl.ControlType].Satisfy(x.Type)).Select(x => x.Name), languageMap);
            filling = false;
            // Selecting the first control after the refill runs comControl_SelectionChanged with
            // filling cleared, and that handler rebuilds the inputs for the new type.
            comControl.SelectedIndex = 0;
            // Types 3 and 4 get their frame only from that rebuild; the other types build it again
            // here, with the new list in place.
            if (3 != comControlType.SelectedIndex && 4 != comControlType.SelectedIndex) { buildFrame(); }
        }
        private void comControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (filling)
                return;
            // Only the first entry rebuilds the inputs. Any other entry only rebuilds the frame
            // from the inputs already shown.
            if (0 == comControl.SelectedIndex)
            {
                // The boxes of the last build go first (the byte boxes with their grid).
                foreach (var b in numberBoxes)
                    gridControl.Children.Remove(b.Parent == gridControl ? b : (UIElement)b.Parent);
                // numberBoxes is emptied so that buildFrame reads only the inputs built next.
                numberBoxes.Clear();
                bool mode3Or4 = 3 == comControlType.SelectedIndex || 4 == comControlType.SelectedIndex;
                // These are the same codes buildFrame derives; buildFrame resets valType and sets
                // it again before the frame is shown.
                switch (comControlType.SelectedIndex)
                {
                    case 0:
                    case 1:
                        valType = 0xFFF5;
                        break;
                    case 2:
                        valType = 0xFFF6;
                        break;
                    case 3:
                        valType = 0xFFF7;
                        break;
                    case 4:
                        valType = 0xFFF8;
                        break;
                    default:
                        break;
                }
                // For the byte-box types the frame text is read-only, so it changes only through
                // the boxes and the level list.
                txtCodeStr.IsReadOnly = mode3Or4;
                if (2 == comControlType.SelectedIndex)
                {
                    // For type 2 the level list takes the place of the controls, level 1 chosen.
                    filling = true;
                    // Passing "1" selects level 1 at index 0. filling keeps this handler from
                    // being re-entered by the refill.
                    addOptions(comControl, comControlType.SelectedIndex, "1");
                    filling = false;
                }
                else if (3 == comControlType.SelectedIndex || 4 == comControlType.SelectedIndex)
                {
                    int mode = comControlType.SelectedIndex;
                    int size = mode == 3 ? 2 : 5; Grid grid = null;
                    txtControl.Text = languageMap["Level"];
                    txtControl.HorizontalAlignment = HorizontalAlignment.Center;
                    filling = true;
                    comControl.Items.Clear();
                    // For these types the list holds only two entries, and buildFrame turns the
                    // choice into valControl 1 or 2.
                    comControl.Items.Add(languageMap["StartUp"]);
                    comControl.Items.Add(languageMap["Shutdown"]);
                    comControl.SelectedIndex = 0;
                    filling = false;
                    txtCodeStr.Text = string.Join(",", CenterBoardControl.EnableBitCodes[txtControlType.Text]);

                    for (int i = 0; i < size; i++)
                    {
                        // Each box takes up to three characters, which Box_TextChanged limits to
                        // 0..255; Tag keeps the type and the byte's place. Left margins step by
                        // ((172 / size) - 32) * 1.3: two boxes sit at 4 and 74.2, five at 4, 7.12,
                        // 10.24, 13.36 and 16.48.
                        TextBox box = new TextBox
                        {
                            Name = "Txt" + (i + 1),
                            Text = "0",
                            Height = 22,
                            Width = 52,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            Margin = new Thickness(((172d / size) - 32) * i * 1.3 + 4, 2, 2, 2),
                            MaxLength = 3,
                            Tag = new int[] { mode, i },
                        };

                        if (0 == i)
                        {
                            // The grid is made with the first box and holds the rest. Type 3's
                            // grid is 36 high so that its bit labels fit.
                            grid = new Grid
                            {
                                Width = mode == 3 ? 180 : 90,
                                Height = mode == 3 ? 36 : 22,
                                HorizontalAlignment = HorizontalAlignment.Stretch
                            };
                        }
                        box.TextChanged += Box_TextChanged;
                        grid.Children.Add(box);
                        numberBoxes.Add(box);
                        if (mode == 3)
                        {
                            if (0 == i)
                            {
                                Label label = new Label
                                {
                                    Content = "bit 28 ~ 31",
                                    Margin = new Thickness(-1, 6, 0, 23),
                                    Width = 80,
                                    Height = 26,
                                    Background = new SolidColorBrush { Color = Color.FromRgb(200, 222, 234) },
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center
                                };
                                grid.Children.Add(label);
                            }
                            else
                            {
                                // Labels after the first name bit ranges upward from 20. With two
                                // boxes only j = 0 occurs, which gives "bit20 ~ 27" and a left
                                // margin of 8 + 80 + (-11 / 2) = 83, because integer division
                                // truncates -5.5 to -5.
                                int j = i - 1;
                                Label label = new Label
                                {
                                    Content = "bit" + (20 + 8 * j) + " ~ " + (27 + 8 * j),
                                    Margin = new Thickness(8 * (1.48 * j + 1) + 80 + (20 - 31 - 6 * j) / 2, 6, 0, 23),
                                    Width = 80,
                                    Height = 26,
                                    Background = new SolidColorBrush { Color = Color.FromRgb(200, 222, 234) },
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center

                                };
                                grid.Children.Add(label);
                            }
                        }
                    }
                    grid.SetValue(Grid.RowProperty, 1); grid.VerticalAlignment = VerticalAlignment.Center;
                    gridControl.Children.Add(grid);

                }
                else
                {
                    // Types 0 and 1 take three number combos. Their left margins step by ((172 /
                    // 3) - 32) * 1.15, about 29.13, which gives 4, 33.13 and 62.27.
                    int size = 3;
                    for (int i = 0; i < size; i++)
                    {
                        ComboBox box = new ComboBox
                        {
                            Name = "Com" + (i + 1),
                            Height = 22,
                            Width = 52,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(((172d / size) - 32) * i * 1.15 + 4, 2, 2, 2),
                            Tag = new int[] { comControlType.SelectedIndex + 1, comControl.SelectedIndex, i },
                        };

                        if (0 == i)
                        {
                            for (int j = 0; j < 10; j++)
                            {
                                box.Items.Add((j + 1));
                            }
                        }
                        else if (1 == i)
                        {
                            for (int j = 10; j < 20; j++)
                            {
                                box.Items.Add(j + 1);
                            }
                        }
                        else if (2 == i)
                        {
                            // The third combo offers 21 to 24 only while CenterBoardStandard is
                            // below 4. From 4 on, the loop runs from 20 to below 20 and adds
                            // nothing.
                            for (int j = 20; j < (4 > PublicDefine.CenterBoardStandard ? 24 : 20); j++)
                            {
                                box.Items.Add(j + 1);
                            }
                        }
                        box.SelectedIndex = 0;
                        // The handler is attached after the first selection is set, so that
                        // setting it does not call buildFrame for each new combo.
                        box.SelectionChanged += Com_SelectionChanged;
                        gridControl.Children.Add(box);
                        numberBoxes.Add(box);
                    }
                }
                buildFrame();
            }
            else { buildFrame(); }
        }
        /// <summary>
        /// For type indexes outside 3 and 4, fills com with level entries 1..k, each with its
        /// number as code; for 3 and 4 it does nothing. The count follows the description of
        /// CenterBoardControl.ControlType: "Output" gives 16 levels and "Bus" 18 (j + k is 32 at
        /// that test, so it always holds); any other description gives 31. fixedVal "1" selects
        /// index 0, and text that is not a number makes int.Parse throw.
        /// </summary>
        private void addOptions(MyComboBox com, int i, string fixedVal)
        {
            string fix = languageMap["level"];
            if (3 > i || 4 < i)
            {
                string desc = CenterBoardControl.TypeDescs[CenterBoardControl.ControlType];
                int j = 1; int k = 31;
                switch (desc)
                {
                    case "Output": k = 16; break;
                    case "Bus": if (j + k == 32) { k = 18; } break;
                    default:
                        break;
                }
                com.Items.Clear();
                for (int a = j; a <= k; a++)
                {
                    com.Items.Add(fix + a);
                    com.Add((UInt16)a);
                }
                com.SelectedIndex = int.Parse(fixedVal) - j + 0;
            }
        }
        private void Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Int64 data;
            // Text that is not a whole number from 0 to 255 loses its last character, and the
            // caret moves to the end. Setting Text raises this handler again, and that second run
            // builds the frame from the shortened text. For example, typing 256 leaves 25; empty
            // text is let through.
            if (textBox.Text.Length > 0 && (!Int64.TryParse(textBox.Text, out data) || data > 255 || data < 0))
            {
                textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                textBox.SelectionStart = textBox.Text.Length;
                textBox.SelectionLength = 0;
                return;
            }
            buildFrame();
        }
        private void Com_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            buildFrame();
        }

        private void buildFrame()
        {
            // Every call starts from 0xFFFF codes, so any code not set below for the current type
            // shows as 65535.
            frameHead = new byte[] { 0xAA, 0x7F };
            frameEnd = 0x7F;
            valType = 0xFFFF;
            valControl = 0xFFFF;
            // The control chosen: the key its item keeps; the registers listed under "Reg Set" have
            // none, and keep the control chosen before them.
            string chosen = (comControl.SelectedItem as ComboBoxItem)?.Tag is KeyValuePair<string, string> pair ? pair.Key : null;
            control = chosen ?? control;
            if (3 != comControlType.SelectedIndex && 4 != comControlType.SelectedIndex)
            {
                ArrayList list = new ArrayList();
                ArrayList read = new ArrayList();
                if (0 == comControlType.SelectedIndex)
                {
                    valType = 0xFFF5;
                }
                else if (1 == comControlType.SelectedIndex)
                {
                    valType = 0xFFF5;
                    // Choosing "Reg Set" itself lists its registers and read ranges in place of the
                    // controls.
                    bool listRegisters = "Reg Set" == chosen;
                    // filling stays set while comControl's items change, whether or not the
                    // registers are listed, so these changes do not re-run
                    // comControl_SelectionChanged.
                    filling = true;
                    if (listRegisters)
                    {
                        comControl.Items.Clear();
                    }
                    // The switch tests control, not chosen, so a register entry picked from the
                    // list still yields 0xFFF3.
                    switch (control)
                    {
                        case "GPIO Dir":
                            valControl = 0xFFF0;
                            break;
                        case "GPIO Out":
                            valControl = 0xFFF1;
                            break;
                        case "Display":
                            valControl = 0xFFF2;
                            break;
                        case "Reg Set":
                            valControl = 0xFFF3;
                            list.AddRange(new int[] { 20, 24 });
                            // The loop gathers read ranges from list. With the two entries 20 and
                            // 24 it stops at once and adds the pair 20,24, so a single "Read
                            // 20~24" entry follows the five register lines.
                            while (list.Count > 0)
                            {
                                int st = (int)list[0];
                                int st1 = Convert.ToInt32(list[1]);
                                if (list.Count <= 2) { read.AddRange(new int[] { st, st1 }); break; }
                                if (st + 1 != (int)list[2])
                                {
                                    read.AddRange(new int[] { st, (int)list[0] + 1 }); list.RemoveAt(0); continue;
                                }
                                list.RemoveAt(0);
                            }
                            break;
                        default:
                            break;
                    }

                    if (listRegisters)
                    {
                        comControl.Items.Add("20 [Voice Priority　［Gpio,I/F GPI,128clk］/Trg, Cs, ＮＭＩ to DSP Reset]");
                        comControl.Items.Add("21 [EXT_PRESET CONTROL [Release　(0 Fix)]");
                        comControl.Items.Add("22 [EXT_PRESET CONTROL [Ｉ／Ｆ→CL1 [GPO2]");
                        comControl.Items.Add("23 [EXT_PRESET CONTROL [Ｉ／Ｆ→CL2 [GPO3]");
                        comControl.Items.Add("24 [EXT_PRESET CONTROL [Ｉ／Ｆ→CL3 [GPO4]");


                        for (int k = 0; k < (read.Count) / 2; k++)
                        {
                            comControl.Items.Add("Read " + read[2 * k] + "~" + read[2 * k + 1]);
                        }
                        comControl.SelectedIndex = 0;
                    }
                    filling = false;
                }
            }
            // Types 0 and 1 share type code 0xFFF5, and each later type takes the next code; any
            // type but Output gives the place of its control (or level) chosen, from 1.
            if (1 < comControlType.SelectedIndex)
            {
                // Type 2 gives 0xFFF6 (65526), type 3 gives 0xFFF7 and type 4 gives 0xFFF8.
                valType = (UInt16)(0xFFF4 + comControlType.SelectedIndex);
            }
            if (1 != comControlType.SelectedIndex)
            {
                // For types 3 and 4, StartUp gives 1 and Shutdown 2; for type 2 the chosen level's
                // place gives the code, so level 3 gives 3.
                valControl = (UInt16)(comControl.SelectedIndex + 1);
            }
            // Each number is led by a comma and is either a combo's selected item or a box's raw
            // text. Type 3 with StartUp and both boxes at 0 gives 170,127,65527,1,0,0,127.
            string numbers = string.Concat(numberBoxes.Select(b => "," + (b is ComboBox box ? box.SelectedItem : ((TextBox)b).Text)));
            // Bytes are joined in decimal, the numbers after the control. Example:
            // 170,127,65525,65520,1,11,21,127.
            txtCodeStr.Text = frameHead[0] + "," + frameHead[1] + "," + valType + "," + valControl + numbers + "," + frameEnd;
        }
    }
}
