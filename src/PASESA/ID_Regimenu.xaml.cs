using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SYLADEX;

namespace PASESA
{
    /// <summary>
    /// ID_Regimenu.xaml の相互作用ロジック
    /// </summary>
    public partial class ID_Regimenu : PageQualatra, INotifyPropertyChanged
    {
        public GroupPageList groupPageList;
        bool isTextBoxVisible;

        #region 画面遷移で見えるソフトキーボードを見えなくするプロパティ
        /// <summary>
        /// TextBoxKanaコントロールか、TextBox_Birthdayコントロールか
        /// TextBoxKanaコントロールの時はISTextBoxVisibleプロパティと紐つき、
        /// ソフトキーボードを見えないようにする。
        /// </summary>
        public bool IsTextBoxVisible
        {
            get
            {
                return isTextBoxVisible;
            }

            set
            {
                isTextBoxVisible = value;
                OnPropertyChanged("IsTextBoxVisible");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        public ID_Regimenu(GroupPageList Owner)
        {
            this.groupPageList = Owner;
            InitializeComponent();
            this.DataContext = this;
        }
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        } 
        public override void Init()
        {
            base.Init();
            // Edit mode applies only when a selected entry exists and its ServerPrimaryKey is
            // nonzero. A zero key counts as a new registration, so every field is reset below.
            if (this.groupPageList != null && this.groupPageList.rootSelectCurrViewData != null && this.groupPageList.rootSelectCurrViewData.ID_Data != null &&
                this.groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey != 0)
            {
                id_name.TextBoxKana.Text = groupPageList.rootSelectCurrViewData.GetUserName;
                string sex = groupPageList.rootSelectCurrViewData.GetSex;
                // Any sex string other than "男" or "女", including null or empty, selects the third
                // radio button.
                if (sex == "男")
                    id_sex.RadioButton_sex_Man.IsChecked = true;
                else if (sex == "女")
                    id_sex.RadioButton_sex_Woman.IsChecked = true;
                else
                    id_sex.RadioButton_sex_Not.IsChecked = true;
                id_birthday.TextBoxBirthday_Year.Text = groupPageList.rootSelectCurrViewData.BirthdayYear;
                id_birthday.TextBoxBirthday_Month.Text = groupPageList.rootSelectCurrViewData.BirthdayMonth;
                id_birthday.TextBoxBirthday_Day.Text = groupPageList.rootSelectCurrViewData.BirthdayDay;
                id_no.TextBoxNo_No.Text = groupPageList.rootSelectCurrViewData.GetNO;
            }
            else
            {
                id_no.Init();
                id_name.Init();
                id_sex.Init();
                id_birthday.Init();
                // For a new entry, focus starts on the name field so the kana keyboard targets it
                // straight away.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(id_name.TextBoxKana), id_name.TextBoxKana);
            }
        }
        #region キーボード系
        private void TextBox_Kana_GotFocus(object sender, RoutedEventArgs e)
        {
            // The kana field sets IsTextBoxVisible to false and the numeric fields set it to true.
            // The property raises PropertyChanged, so bound elements follow whichever field has
            // focus.
            this.IsTextBoxVisible = false;
            TextBox_Kana textBox_Kana = sender as TextBox_Kana;
            if (textBox_Kana != null && textBox_Kana.TextBoxKana.IsFocused == true)
            {
                // SetTextBoxFocuse takes the field to type into and the element that receives
                // focus next. Input moves name, then year, month, day, number and finally the OK
                // button.
                this.SoftwareKeyboradKanaID.SetTextBoxFocuse(textBox_Kana.TextBoxKana, this.id_birthday.TextBoxBirthday_Year);
            }
        }
        private void TextBox_Birthday_GotFocus(object sender, RoutedEventArgs e)
        {
            this.IsTextBoxVisible = true;
            TextBox_Birthday textBox_Birthday = sender as TextBox_Birthday;
            if (textBox_Birthday != null)
            {
                // These are separate checks, but only the focused part matches, so the keyboard is
                // bound to one part at a time.
                if (textBox_Birthday.TextBoxBirthday_Year.IsFocused == true)
                {
                    this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_Birthday.TextBoxBirthday_Year, textBox_Birthday.TextBoxBirthday_Month);
                }
                if (textBox_Birthday.TextBoxBirthday_Month.IsFocused == true)
                {
                    this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_Birthday.TextBoxBirthday_Month, textBox_Birthday.TextBoxBirthday_Day);
                }
                if (textBox_Birthday.TextBoxBirthday_Day.IsFocused == true)
                {
                    this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_Birthday.TextBoxBirthday_Day, this.id_no.TextBoxNo_No);
                }
            }
            this.id_name.Recovery();
        }
        private void TextBox_No_GotFocus(object sender, RoutedEventArgs e)
        {
            this.IsTextBoxVisible = true;
            TextBox_No textBox_No = sender as TextBox_No;
            if (textBox_No != null && textBox_No.TextBoxNo_No.IsFocused == true)
            {
                this.SoftwareKeyboradNumID.SetTextBoxFocuse(textBox_No.TextBoxNo_No, this.OK_Button);
            }
            this.id_no.Recovery();
        }

        private void recovery_GotFocus(object sender, RoutedEventArgs e)
        {
            this.id_name.Recovery();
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
        /// <summary>
        /// The click is raised on touch-down, not on release. Capturing keeps the rest of this
        /// touch on the button, and Handled stops the touch from routing further.
        /// </summary>
        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            e.TouchDevice.Capture((RippleButton)sender);
            RippleButton esender = (RippleButton)sender;
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = RippleButton.ClickEvent;
            esender.RaiseEvent(arg);
        }

        private void RegOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.id_name.IsOK == true && this.id_birthday.IsOK == true)
            {
                // The stored sex codes are 1 for man, 2 for woman and 9 otherwise. The initial 0
                // is always overwritten.
                ushort sex = 0;
                if (this.id_sex.RadioButton_sex_Man.IsChecked == true)
                {
                    sex = 1;
                }
                else if (this.id_sex.RadioButton_sex_Woman.IsChecked == true)
                {
                    sex = 2;
                }
                else
                {
                    sex = 9;
                }
                string name = this.id_name.TextBoxKana.Text;
                ushort _Num = 0;
                string birthday = "";
                // Empty, negative, non-numeric or over-65535 text is rejected here. Values such as
                // month 13 pass, because they are only parsed, not range-checked.
                if(ushort.TryParse(this.id_birthday.TextBoxBirthday_Year.Text, out _Num)==false)
                {
                   string mess = string.Format("生年月日(年)が異常入力です。");
                        WpfMessageBox.Show("確認", mess, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    return;
                }
                // The birthday is built as yyyymmdd, so year 1985, month 3, day 7 gives
                // "19850307". D4 and D2 only pad with zeros and never cut, so a five-digit year
                // makes the string longer.
                birthday += string.Format("{0:D4}", _Num);
                if (ushort.TryParse(this.id_birthday.TextBoxBirthday_Month.Text, out _Num) == false)
                {
                    string mess = string.Format("生年月日(月)が異常入力です。");
                    WpfMessageBox.Show("確認", mess, MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }
                birthday += string.Format("{0:D2}", _Num);
                if (ushort.TryParse(this.id_birthday.TextBoxBirthday_Day.Text, out _Num) == false)
                {
                    string mess = string.Format("生年月日(日)が異常入力です。");
                    WpfMessageBox.Show("確認", mess, MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }
                birthday += string.Format("{0:D2}", _Num);
                ulong no = 0;
                string label = "";
                // The number is optional. When the text is empty or not numeric, TryParse leaves
                // no at 0.
                ulong.TryParse(this.id_no.TextBoxNo_No.Text, out no);

                if (this.groupPageList != null && this.groupPageList.rootSelectCurrViewData != null)
                {
                    if (this.groupPageList.rootSelectCurrViewData.ID_Data != null &&
                        this.groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey != 0 )
                    {
                        if (this.groupPageList.rootID_DataOwner.DataCon.EditSave(this.groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey, sex, birthday, name, no, label))
                        {
                            // The view is rebuilt from Datas, capped at list_limit. The entry is
                            // then found again by name, birthday and sex, and the first match is
                            // taken.
                            this.groupPageList.rootSelectCurrViewData.Clear();
                            this.groupPageList.rootSelectCurrViewData.GetLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit);
                            foreach (ID_Data vData in this.groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView)
                            {
                                if (vData.UserName == name && vData.Birthday == birthday &&
                                    vData.Sex == sex)
                                {
                                    // Saving and returning to the root screen happen only when the
                                    // entry is found in the capped view. Otherwise the warning
                                    // below is shown.
                                    this.groupPageList.rootID_DataOwner.SaveAll();
                                    this.groupPageList.rootSelectCurrViewData.SetID_Data(vData);
                                    this.groupPageList.SetRootSequence(0, 0);
                                    return;
                                }
                            }
                        }
                        // A failed edit is reported too; it is never registered as a new user.
                        string mess2 = string.Format("該当IDは編集することができません。再起動後再度編集を実行してください。");
                        WpfMessageBox.Show("確認", mess2, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                        return;
                    }
                    // AddUserSave returns 0 when the user is added and -2 when the registration
                    // limit is reached. Every other nonzero result is reported with the duplicate
                    // message.
                    int add_rst = this.groupPageList.rootID_DataOwner.DataCon.AddUserSave(sex, birthday, name, no, label);
                    if (add_rst == 0)
                    {
                        this.groupPageList.rootSelectCurrViewData.Clear();
                        this.groupPageList.rootSelectCurrViewData.GetLimitView(this.groupPageList.rootID_DataOwner.DataCon.Datas, this.groupPageList.list_limit);
                        foreach (ID_Data vData in this.groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView)
                        {
                            if (vData.UserName == name && vData.Birthday == birthday &&
                                vData.Sex == sex)
                            {
                                this.groupPageList.rootID_DataOwner.SaveAll();
                                this.groupPageList.rootSelectCurrViewData.SetID_Data(vData);
                                this.groupPageList.SetRootSequence(0, 0);
                                return;
                            }
                        }
                        // When the new entry is not in the capped view, nothing is saved, no entry
                        // is selected and the page stays open.
                        return;
                    }
                    else if (add_rst == -2)
                    {
                        string mess = string.Format("ユーザ登録上限に達しました。追加で登録を行えません。");
                        WpfMessageBox.Show("確認", mess, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                        return;
                    }

                    string mess1 = string.Format("直前の登録も同一情報です。誤りが無いか確認してください。「ID編集」または「削除後に新規登録」してください。");
                    WpfMessageBox.Show("確認", mess1, MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
            else
            {
                string mess = string.Format("異常入力項目があります。入力後登録を実行してください。");
                WpfMessageBox.Show("確認", mess, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }
        #endregion
    }
}
