/*
 * Backs a form that registers a new user ID or edits the selected one. Init either fills the name,
 * sex, birthday and number controls from the group's shared selection, when that selection has a
 * nonzero server key, or resets them for a new entry. The focus handlers toggle IsTextBoxVisible
 * and point the kana or numeric on-screen keyboard at the focused box and at the box to hand on to
 * next. RegOk_Click validates and packs the input, then edits or adds through the group's data
 * owner. It rebuilds the limited list, selects the saved entry by matching name, birthday and sex,
 * saves everything and returns to root sequence 0,0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace PASESA
{
	/// <summary>
	/// ID_Regimenu.xaml の相互作用ロジック
	/// </summary>
	public partial class ID_Regimenu : PageQualatra, INotifyPropertyChanged
	{
		/// <summary>
		/// ページの取りまとめ元
		/// </summary>
		public GroupPageList	groupPageList;

		/// <summary>
		/// 表示切替
		/// </summary>
		private	bool	isTextBoxVisible;

		/// <summary>
		/// テキストボックス
		/// </summary>
		public	bool	IsTextBoxVisible { get { return isTextBoxVisible; } set { isTextBoxVisible = value; OnPropertyChanged("IsTextBoxVisible"); } }

		/// <summary>
		/// プロパティが変更されたイベントを実行する
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// ユーザーIDページ
		/// </summary>
		public ID_Regimenu( GroupPageList Owner )
		{
			// The owner is stored before InitializeComponent so every handler can reach the shared
			// selection and the data owner; Init, HOME and OK test it for null before use.
			groupPageList = Owner;

			InitializeComponent();
			// The page itself is the binding source, so XAML bindings to IsTextBoxVisible receive
			// the notifications raised by its setter.
			this.DataContext = this;
		}

		/// <summary>
		/// プロパティが変更されたイベントを実行する
		/// </summary>
		/// <param name="name">プロパティの名称</param>
		private void OnPropertyChanged( string name )
		{
			// With no subscribers the event is null, so this check avoids a NullReferenceException
			// when the setter runs before any binding attaches.
			if ( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( name ) );
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			base.Init();

			// Edit mode requires every link down to ID_Data to exist and its ServerPrimaryKey to
			// be nonzero; a zero key counts as no stored record, so the else branch resets the
			// form for a new entry.
			if ( groupPageList			!= null &&
				 groupPageList.rootSelectCurrViewData != null &&
				 groupPageList.rootSelectCurrViewData.ID_Data != null &&
				 groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey != 0	)
			{
				id_name.TextBoxKana.Text = groupPageList.rootSelectCurrViewData.GetUserName;

				string	sex	= groupPageList.rootSelectCurrViewData.GetSex;

				// Any other value, including null or empty, selects the third radio button.
				if ( sex == "男" )
				{
					id_sex.RadioButton_sex_Man.IsChecked	= true;
				}
				else if ( sex == "女" )
				{
					id_sex.RadioButton_sex_Woman.IsChecked	= true;
				}
				else
				{
					id_sex.RadioButton_sex_Not.IsChecked	= true;
				}

				// The birthday parts are copied as the strings the view data supplies; RegOk_Click
				// parses them back to numbers on save.
				id_birthday.TextBoxBirthday_Year.Text		= groupPageList.rootSelectCurrViewData.BirthdayYear;
				id_birthday.TextBoxBirthday_Month.Text		= groupPageList.rootSelectCurrViewData.BirthdayMonth;
				id_birthday.TextBoxBirthday_Day.Text		= groupPageList.rootSelectCurrViewData.BirthdayDay;

				id_no.TextBoxNo_No.Text						= groupPageList.rootSelectCurrViewData.GetNO;
			}
			else
			{
				// Each input control resets itself, then keyboard focus goes to the kana name box
				// within its focus scope.
				id_no.Init();
				id_name.Init();
				id_sex.Init();
				id_birthday.Init();

				FocusManager.SetFocusedElement(FocusManager.GetFocusScope(id_name.TextBoxKana), id_name.TextBoxKana );
			}
		}

		/// <summary>
		/// テキストボックスにフォーカス
		/// </summary>
		private void TextBox_Kana_GotFocus( object sender, RoutedEventArgs e )
		{
			// Hides whatever IsTextBoxVisible is bound to while the name is edited; the birthday
			// and number handlers set it back to true.
			IsTextBoxVisible						= false;

			TextBox_Kana	textBox_Kana			= sender as TextBox_Kana;

			if ( textBox_Kana != null &&
				 textBox_Kana.TextBoxKana.IsFocused == true )
			{
				// The second argument is the box to hand on to, so across these handlers the order
				// runs name, year, month, day, number, OK; the IsFocused check skips events where
				// the inner box is not the focused one.
				SoftwareKeyboradKanaID.SetTextBoxFocuse( textBox_Kana.TextBoxKana, id_birthday.TextBoxBirthday_Year );
			}
		}

		/// <summary>
		/// テキストボックスにフォーカス
		/// </summary>
		private void TextBox_Birthday_GotFocus( object sender, RoutedEventArgs e )
		{
			IsTextBoxVisible							= true;

			TextBox_Birthday	textBox_Birthday		= sender as TextBox_Birthday;

			if ( textBox_Birthday != null )
			{
				// The three checks are independent, but only the inner box that holds focus
				// passes, so at most one keyboard target is set per event.
				if ( textBox_Birthday.TextBoxBirthday_Year.IsFocused == true )
				{
					SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_Birthday.TextBoxBirthday_Year, textBox_Birthday.TextBoxBirthday_Month );
				}

				if ( textBox_Birthday.TextBoxBirthday_Month.IsFocused == true )
				{
					SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_Birthday.TextBoxBirthday_Month, textBox_Birthday.TextBoxBirthday_Day);
				}

				if ( textBox_Birthday.TextBoxBirthday_Day.IsFocused == true )
				{
					SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_Birthday.TextBoxBirthday_Day, id_no.TextBoxNo_No );
				}
			}

			// Focus reaching the birthday calls Recovery on the name control, the same call
			// recovery_GotFocus makes.
			id_name.Recovery();
		}

		/// <summary>
		/// テキストボックスにフォーカス
		/// </summary>
		private void TextBox_No_GotFocus( object sender, RoutedEventArgs e )
		{
			IsTextBoxVisible						 = true;

			TextBox_No	textBox_No					= sender as TextBox_No;

			if ( textBox_No != null &&
				 textBox_No.TextBoxNo_No.IsFocused == true )
			{
				SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_No.TextBoxNo_No, OK_Button );
			}

			// Here the number control's own Recovery runs, not the name control's.
			id_no.Recovery();
		}

		/// <summary>
		/// 他のを復旧する
		/// </summary>
		private void recovery_GotFocus( object sender, RoutedEventArgs e )
		{
			id_name.Recovery();
		}

		/// <summary>
		/// HOMEボタンが押されました
		/// </summary>
		private void HOME_button_Click( object sender, RoutedEventArgs e )
		{
			if ( groupPageList != null )
			{
				// Returns to root 0,0 and then clears the shared selection that Init reads.
				groupPageList.SetRootSequence( 0, 0 );

				groupPageList.rootSelectCurrViewData.Clear();
			}
		}

		/// <summary>
		/// ボタンが押されました
		/// </summary>
		private void Button_PreviewTouchDown( object sender, TouchEventArgs e )
		{
			// The touch is marked handled and captured on the button, then Button.ClickEvent is
			// raised at once, so the click fires on touch-down rather than on release; a sender
			// that is not a RippleButton throws InvalidCastException.
			e.Handled						= true;

			e.TouchDevice.Capture( (RippleButton)sender );

			RippleButton	btn				= (RippleButton)sender;

			RoutedEventArgs	routedEvent		= new RoutedEventArgs( Button.ClickEvent );

			btn.RaiseEvent( routedEvent );
		}

		/// <summary>
		/// OKボタンが押されました
		/// </summary>
		private void RegOk_Click( object sender, RoutedEventArgs e )
		{
			// Only the name and birthday must report IsOK; sex always has a radio fallback and the
			// number is optional.
			if ( id_name.IsOK == true &&
				 id_birthday.IsOK == true )
			{
				ushort	sex		= 0;

				// Radio buttons map to codes: man gives 1, woman gives 2, anything else gives 9.
				if ( id_sex.RadioButton_sex_Man.IsChecked == true )
				{
					sex			= 1;
				}
				else if ( id_sex.RadioButton_sex_Woman.IsChecked == true )
				{
					sex			= 2;
				}
				else
				{
					sex			= 9;
				}

				string	name	= id_name.TextBoxKana.Text;

				ushort	sCur	= 0;

				string	birthday	= "";

				// Each part must parse as a ushort (0 to 65535). Empty, negative or non-numeric
				// text shows a warning and returns without saving; no calendar check is made here.
				if ( ushort.TryParse( id_birthday.TextBoxBirthday_Year.Text, out sCur ) == false )
				{
					string msg		= string.Format( "生年月日(年)が異常入力です。" );

					WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);

					return;
				}

				// Zero-padded parts are concatenated: year 1985, month 3, day 7 give "19850307".
				// D4 sets only a minimum width, so a five-digit year adds a character.
				birthday	+= string.Format( "{0:D4}", sCur );

				if ( ushort.TryParse( id_birthday.TextBoxBirthday_Month.Text, out sCur ) == false )
				{
					string msg		= string.Format( "生年月日(月)が異常入力です。" );

					WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);

					return;
				}

				birthday	+= string.Format( "{0:D2}", sCur );

				if ( ushort.TryParse( id_birthday.TextBoxBirthday_Day.Text, out sCur ) == false )
				{
					string msg		= string.Format( "生年月日(日)が異常入力です。" );

					WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);

					return;
				}

				birthday	+= string.Format( "{0:D2}", sCur );

				// 受診番号は値しかいれない
				ulong	no			= 0;

				string	label		= "";

				// The parse result is ignored, so empty or non-numeric number text leaves no at 0
				// and the save goes ahead with 0.
				ulong.TryParse( id_no.TextBoxNo_No.Text, out no );

				// 編集or新規登録
				if ( groupPageList != null &&
					 groupPageList.rootSelectCurrViewData != null )
				{
					// 編集保存
					if ( groupPageList.rootSelectCurrViewData.ID_Data != null &&
						 groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey != 0 )
					{
						// When EditSave returns false, the refresh is skipped and control falls
						// through to the warning below.
						if ( groupPageList.rootID_DataOwner.DataCon.EditSave( groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey,
																			  sex, birthday, name, no, label ) == true )
						{
							groupPageList.rootSelectCurrViewData.Clear();

							// The list is rebuilt from the full data set capped at list_limit,
							// then searched in view order for the first entry whose name, birthday
							// string and sex equal the values just saved.
							groupPageList.rootSelectCurrViewData.GetLimitView( groupPageList.rootID_DataOwner.DataCon.Datas,
																			  groupPageList.list_limit );

							foreach ( ID_Data idData in groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView )
							{
								if ( idData.UserName == name &&
									 idData.Birthday == birthday &&
									 idData.Sex == sex )
								{
									// Everything is persisted only once a match is found; that
									// entry then becomes the selection, and control returns to
									// root 0,0.
									groupPageList.rootID_DataOwner.SaveAll();

									groupPageList.rootSelectCurrViewData.SetID_Data( idData );

									groupPageList.SetRootSequence( 0, 0 );

									return;
								}
							}
						}

						// Reached when the edit fails or nothing in the limited view matches. The page
						// stays open and nothing is registered as new.
						string msg		= string.Format( "該当IDは編集することができません。再起動後再度編集を実行してください。" );

						WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);
					}
					else
					{
						// ユーザ登録の行う
						var result = groupPageList.rootID_DataOwner.DataCon.AddUserSave( sex, birthday, name, no, label );

						// 0 means success, -2 gets the limit message, and any other value gets the
						// duplicate message below.
						if ( result == 0 )
						{
							groupPageList.rootSelectCurrViewData.Clear();

							groupPageList.rootSelectCurrViewData.GetLimitView( groupPageList.rootID_DataOwner.DataCon.Datas, 
																			  groupPageList.list_limit );

							foreach ( ID_Data idData in groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView )
							{
								if ( idData.UserName == name &&
									 idData.Birthday == birthday &&
									 idData.Sex == sex )
								{
									groupPageList.rootID_DataOwner.SaveAll();

									groupPageList.rootSelectCurrViewData.SetID_Data( idData );

									groupPageList.SetRootSequence( 0, 0 );

									return;
								}
							}

							// A successful add with no match in the limited list returns silently
							// and leaves this page open.
							return;
						}
						else if ( result == -2 )
						{
							string msg		= string.Format( "ユーザ登録上限に達しました。追加で登録を行えません。" );

							WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);

							return;
						}

						string msg2		= string.Format( "直前の登録も同一情報です。誤りが無いか確認してください。「ID編集」または「削除後に新規登録」してください。" );

						WpfMessageBox.Show("確認", msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
					}
				}
			}
			else
			{
				string msg		= string.Format( "異常入力項目があります。入力後登録を実行してください。" );

				WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}
	}
}
