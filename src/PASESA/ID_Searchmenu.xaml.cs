using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using SYLADEX;

namespace PASESA
{
    /// <summary>
    /// ID_Searchmenu.xaml の相互作用ロジック
    /// </summary>
    public partial class ID_Searchmenu : PageQualatra
    {
        public TextBox FocusedTextBox { get; set; }
        public GroupPageList groupPageList;

        public ID_Searchmenu(GroupPageList Owner)
        {
            this.groupPageList = Owner;

            InitializeComponent();

            // Owner is dereferenced here, so this page cannot be built without a GroupPageList.
            this.DataContext = this.groupPageList.rootSelectCurrViewData;
            this.listview.DataContext = this.groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView;
            // The soft keyboard's Enter key is relabelled "検索" and runs the search instead of
            // moving focus.
            this.SoftwareKeyboradNumID.Enter.Content = "検索";
            this.SoftwareKeyboradNumID.Enter.Click += TrySeach_button_Click;
            // Pressing Return in the number field or in any birthday part also runs the search.
            this.id_no.TextBoxNo_No.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.Key != Key.Return)
                    return;
                this.TrySeach_button_Click(sender, e);
            };
            this.id_birthday.TextBoxBirthday_Year.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.Key != Key.Return)
                    return;
                this.TrySeach_button_Click(sender, e);
            };
            this.id_birthday.TextBoxBirthday_Month.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.Key != Key.Return)
                    return;
                this.TrySeach_button_Click(sender, e);
            };
            this.id_birthday.TextBoxBirthday_Day.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.Key != Key.Return)
                    return;
                this.TrySeach_button_Click(sender, e);
            };
        }
        public override void Init()
        {
            base.Init();
            // The list is reloaded from Datas, capped at list_limit, each time the page is shown.
            // Any earlier filter is therefore dropped.
            this.groupPageList.rootSelectCurrViewData.GetLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit);

            if (this.groupPageList != null)
            {
                this.disp_Birthday.Width = this.groupPageList.rootSelectCurrViewData.ID_ListBirthdayNotDispWidth;
                this.disp_Name.Width = this.groupPageList.rootSelectCurrViewData.ID_ListNameNotDispWidth;
            }

            this.id_birthday.Init();
            this.id_no.Init();
            // Focus starts on the number field, which takes priority over the birthday in the
            // search.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.id_no.TextBoxNo_No), this.id_no.TextBoxNo_No);
        }
        #region キーボード系
        private void TextBox_Birthday_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox_Birthday textBox_Birthday = sender as TextBox_Birthday;
            if (textBox_Birthday != null)
            {
                if (textBox_Birthday.TextBoxBirthday_Year.IsFocused == true)
                {
                    // Starting a birthday entry clears the number. A non-empty number would
                    // otherwise make the search ignore the birthday.
                    this.id_no.TextBoxNo_No.Text = "";
                    this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_Birthday.TextBoxBirthday_Year, textBox_Birthday.TextBoxBirthday_Month);
                }
                if (textBox_Birthday.TextBoxBirthday_Month.IsFocused == true)
                {
                    this.id_no.TextBoxNo_No.Text = "";
                    this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_Birthday.TextBoxBirthday_Month, textBox_Birthday.TextBoxBirthday_Day);
                }
                if (textBox_Birthday.TextBoxBirthday_Day.IsFocused == true)
                {
                    this.id_no.TextBoxNo_No.Text = "";
                    this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_Birthday.TextBoxBirthday_Day, this.OK_Button);
                }
            }
        }
        private void TextBox_Id_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox_No textBox_No = sender as TextBox_No;
            if (textBox_No != null && textBox_No.TextBoxNo_No.IsFocused == true)
            {
                this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_No.TextBoxNo_No, this.OK_Button);
            }
        }
        private void Recovery_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region ファンクションキー系の処理
        private void HOME_button_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                this.groupPageList.SetRootSequence(0, 0);
                this.groupPageList.rootSelectCurrViewData.Clear();

            }
        }
        private void NewReg_button_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                // The selection is cleared before switching pages because the registration page's
                // Init chooses edit mode from the selected entry's ServerPrimaryKey.
                this.groupPageList.rootSelectCurrViewData.Clear();
                this.groupPageList.SetSequence(1);
            }
        }
        private void EditReg_button_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                // With nothing selected, this still opens the registration page, cleared.
                if (this.listview.SelectedItems.Count != 0)
                {
                    this.groupPageList.rootSelectCurrViewData.SetID_Data((ID_Data)this.listview.SelectedItem);
                }
                else
                {
                    this.groupPageList.rootSelectCurrViewData.Clear();
                }
                this.groupPageList.SetSequence(1);
            }
        }
        private void RegOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.listview.SelectedItems.Count == 0)
            { return; }
            this.groupPageList.rootSelectCurrViewData.SetID_Data((ID_Data)this.listview.SelectedItem);
            this.groupPageList.SetRootSequence(0, 0);
        }

        private void RegDel_Click(object sender, RoutedEventArgs e)
        {
            if (this.listview.SelectedItems.Count == 0)
            { return; }
            ID_Data vData = (ID_Data)this.listview.SelectedItem;
            if (vData != null)
            {
                string mess = string.Format("{0}さんのIDを削除してよろしいですか？", vData.UserName);
                if (WpfMessageBox.Show("削除確認", mess, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    ulong s_key = vData.ServerPrimaryKey;
                    if (this.groupPageList.rootID_DataOwner.DataCon != null)
                    {
                        // After deleting, the view is reloaded so the removed entry leaves the
                        // list.
                        this.groupPageList.rootID_DataOwner.DataCon.DelSave(s_key);
                        this.groupPageList.rootSelectCurrViewData.GetLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit);
                    }
                }
            }



        }
        private void Listview_TouchUp(object sender, TouchEventArgs e)
        {
        }

        private void TrySeach_button_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                // When the number field has any text, only the number is searched and the birthday
                // fields are ignored.
                if (this.id_no.TextBoxNo_No.Text.Length > 0)
                {
                    ulong no = 0;
                    if (ulong.TryParse(this.id_no.TextBoxNo_No.Text, out no) == true)
                    {
                        groupPageList.rootSelectCurrViewData.GetFindOpIdentifiNoLimitView(
                            this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit, no);
                    }
                    else
                    {
                        string mess1 = string.Format("識別No({0})は半角数字で入力してください。", this.id_no.TextBoxNo_No.Text);
                        WpfMessageBox.Show("確認", mess1, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    }
                }
                else
                {
                    // Each part that cannot be parsed is replaced by spaces of the same width, so
                    // positions stay fixed. Year 1990 alone gives "1990    ", and month 5 alone
                    // gives "    05  ".
                    string born = "";
                    int year;
                    int month;
                    int day;
                    if (Int32.TryParse(this.id_birthday.TextBoxBirthday_Year.Text, out year) == true)
                    {
                        born += string.Format("{0:D4}", year);
                    }
                    else
                    {
                        born += "    ";
                    }
                    if (Int32.TryParse(this.id_birthday.TextBoxBirthday_Month.Text, out month) == true)
                    {
                        born += string.Format("{0:D2}", month);
                    }
                    else
                    {
                        born += "  ";
                    }
                    if (Int32.TryParse(this.id_birthday.TextBoxBirthday_Day.Text, out day) == true)
                    {
                        born += string.Format("{0:D2}", day);
                    }
                    else
                    {
                        born += "  ";
                    }
                    // A year of 1 to 3 digits on its own does not count as a condition. With no
                    // condition, the user is told the filter is cleared and the whole list is shown
                    // again.
                    if (this.id_birthday.TextBoxBirthday_Year.Text.Length == 4 ||
                        this.id_birthday.TextBoxBirthday_Month.Text.Length >= 1 ||
                        this.id_birthday.TextBoxBirthday_Day.Text.Length >= 1)
                    {
                        this.groupPageList.rootSelectCurrViewData.GetFindBirthdayLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit, born);
                    }
                    else
                    {
                        string mess = string.Format("絞り込みを解除します。");
                        WpfMessageBox.Show("確認", mess, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                        this.groupPageList.rootSelectCurrViewData.GetLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// QRパネルの識別ラベル欄でEnterが押されたら、ラベルで検索する
        /// </summary>
        private void Id_textbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            if (this.groupPageList != null)
            {
                this.groupPageList.rootSelectCurrViewData.GetFindOpIdentifiLabelLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit, this.id_textbox.Text);
            }
        }

        /// <summary>
        /// ListviewのPreviewTouchMoveイベントハンドラ
        /// listviewのスクロール時にボタンからフォーカスが外れないように無効に
        /// </summary>
        /// <param name="sender">ListView</param>
        /// <param name="e">イベントデータ</param>
        private void Listview_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// ListviewのPreviewTouchDownイベントハンドラ
        /// タッチをListViewでキャプチャし、TouchUpイベントハンドラを登録する
        /// 先祖要素のPreviewTouchMoveにイベントハンドラを追加する
        /// </summary>
        /// <param name="sender">Listview</param>
        /// <param name="e">イベントデータ</param>
        private void Listview_PreviewTouchDown(object sender, TouchEventArgs e)
        {

            // The touch is captured so its TouchUp reaches this ListView even if the finger moves
            // off it.
            e.TouchDevice.Capture((ListView)sender);

            ListView esender = (ListView)sender;
            // This handler is added on every touch-down and removed again in Button_TouchUp, so
            // each touch holds at most one subscription.
            esender.TouchUp += Button_TouchUp;
            e.Handled = true;

            // The ancestor's move handler removes itself on the first move, so each touch-down
            // adds it for one move only; one left from a tap without a move is taken off first.
            Control ctrl = this.FindParent<Control>(esender);
            if (ctrl != null)
            {
                //ListViewの親要素にイベントハンドラを追加
                ctrl.PreviewTouchMove -= this.control_PreviewTouchMove;
                ctrl.PreviewTouchMove += this.control_PreviewTouchMove;
            }

        }

        /// <summary>
        /// ユーザーコントロールのPreviewTouchMoveイベントハンドラ
        /// 先祖要素に設定されたイベントハンドラ
        /// このGUIの場合、MainWindowにタッチデバイスでスクロールが出来てしまうので、Handled=trueを返す
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベントデータ</param>
        private void control_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            ((Control)sender).PreviewTouchMove -= this.control_PreviewTouchMove;
            e.Handled = true;
        }

        /// <summary>
        /// ListviewのTouchUpイベントハンドラ。
        /// キャプチャを解除して、選択要素を選択するイベントを発火。
        /// </summary>
        /// <param name="sender">ListView</param>
        /// <param name="e">イベントデータ</param>
        private void Button_TouchUp(object sender, TouchEventArgs e)
        {
            ListView esender = (ListView)sender;
            // Detaching here balances the subscription added on touch-down.
            esender.TouchUp -= this.Button_TouchUp;
            // Capture is released before the selection event, so later touches are not held by
            // this list.
            e.TouchDevice.Capture(null);
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = ListView.SelectedEvent;
            esender.RaiseEvent(arg);

            e.Handled = true;
        }

        /// <summary>
        /// 引数に指定した要素から視覚的に一番近い祖先のうち指定した型の要素を取ってくる
        /// </summary>
        /// <typeparam name="T">探索するフレームワーク要素の型</typeparam>
        /// <param name="d">探索対象</param>
        /// <returns>指定した型</returns>
        private T FindParent<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null)
            {
                // The search starts at the parent, so d itself is never returned. When no ancestor
                // of type T exists, the result is null.
                d = VisualTreeHelper.GetParent(d);
                if (d is T)
                {
                    return (T)d;
                }
            }

            return null;
        }
        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // As on the registration page, the click fires on touch-down, and the captured touch
            // stays on the button.
            e.Handled = true;
            e.TouchDevice.Capture((RippleButton)sender);
            RippleButton esender = (RippleButton)sender;
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = RippleButton.ClickEvent;
            esender.RaiseEvent(arg);
        }
        #endregion
    }
}
