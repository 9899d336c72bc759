/*
 * Drives a search page over the group's user ID list. The list view shows the shared view data's
 * limited list, which Init, a search and a delete each rebuild from the data owner's full set,
 * capped at list_limit. A search uses the number box when it has text; otherwise it uses a
 * birthday pattern in which missing parts become spaces. The numeric keyboard's Enter is
 * relabelled and wired to the search, as is Return in the number and birthday boxes. A selected
 * row can be started, edited or deleted, and the touch handlers capture the device so that taps
 * act at once.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

namespace PASESA
{
	/// <summary>
	/// ID_Searchmenu.xaml の相互作用ロジック
	/// </summary>
	public partial class ID_Searchmenu : PageQualatra
	{
		/// <summary>
		/// Supplies the shared view data, the data owner and list_limit; the constructor
		/// dereferences it at once, so it must not be null.
		/// </summary>
		public	GroupPageList	groupPageList;

		/// <summary>
		///     現在フォーカスがあるテキストボックスを取得または設定します。
		/// </summary>
		public	TextBox FocusedTextBox { get; set; }

		/// <summary>
		/// ページの取りまとめ元
		/// </summary>
		public ID_Searchmenu( GroupPageList Owner )
		{
			groupPageList		= Owner;

			InitializeComponent();

			// The page binds to the shared view data, and the list view to the idDataView object
			// it holds at this moment.
			this.DataContext	= groupPageList.rootSelectCurrViewData;

			// ユーザ表示を行う
			listview.DataContext	= groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView;

			// ボタンの改名
			SoftwareKeyboradNumID.Enter.Content = "検索";
			// 検索を実行する
			SoftwareKeyboradNumID.Enter.Click	+= TrySeach_button_Click;

			// Enterボタン化
			id_no.TextBoxNo_No.KeyDown		+= ( sender, e ) =>
			{
				// Return in the number box runs the same search as the keyboard's Enter button;
				// the key arguments pass as RoutedEventArgs, which the search does not read.
				if ( e.Key == System.Windows.Input.Key.Return )
				{
					TrySeach_button_Click( sender, e );
				}
			};

			id_birthday.TextBoxBirthday_Year.KeyDown	+= ( sender, e ) =>
			{
				if ( e.Key == System.Windows.Input.Key.Return )
				{
					TrySeach_button_Click( sender, e );
				}
			};

			id_birthday.TextBoxBirthday_Month.KeyDown	+= ( sender, e ) =>
			{
				if ( e.Key == System.Windows.Input.Key.Return )
				{
					TrySeach_button_Click( sender, e );
				}
			};

			id_birthday.TextBoxBirthday_Day.KeyDown	+= ( sender, e ) =>
			{
				if ( e.Key == System.Windows.Input.Key.Return )
				{
					TrySeach_button_Click( sender, e );
				}
			};
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			base.Init();

			// ビューのリストを更新する
			groupPageList.rootSelectCurrViewData.GetLimitView( groupPageList.rootID_DataOwner.DataCon.Datas,
															   groupPageList.list_limit );

			// The column widths are read from the shared view data on every Init, so changes there
			// apply the next time this page is initialised.
			if ( groupPageList != null )
			{
				disp_Birthday.Width								= groupPageList.rootSelectCurrViewData.ID_ListBirthdayNotDispWidth;
				disp_Name.Width									= groupPageList.rootSelectCurrViewData.ID_ListNameNotDispWidth;
			}

			// Only the birthday and number inputs reset, and focus starts on the number box.
			id_birthday.Init();
			id_no.Init();

			FocusManager.SetFocusedElement(FocusManager.GetFocusScope(id_no.TextBoxNo_No), id_no.TextBoxNo_No );
		}

		/// <summary>
		/// テキストボックスにフォーカス
		/// </summary>
		private void TextBox_Birthday_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			TextBox_Birthday	textBox_Birthday		= sender as TextBox_Birthday;

			if ( textBox_Birthday != null )
			{
				if ( textBox_Birthday.TextBoxBirthday_Year.IsFocused == true )
				{
					// Typing a birthday empties the number box, because a non-empty number takes
					// priority in TrySeach_button_Click and would override the birthday search.
					id_no.TextBoxNo_No.Text				= "";

					SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_Birthday.TextBoxBirthday_Year, textBox_Birthday.TextBoxBirthday_Month );
				}

				if ( textBox_Birthday.TextBoxBirthday_Month.IsFocused == true )
				{
					id_no.TextBoxNo_No.Text				= "";

					SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_Birthday.TextBoxBirthday_Month, textBox_Birthday.TextBoxBirthday_Day );
				}

				if ( textBox_Birthday.TextBoxBirthday_Day.IsFocused == true )
				{
					id_no.TextBoxNo_No.Text				= "";

					// Day hands on to OK_Button, so the keyboard order is year, month, day, OK.
					SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_Birthday.TextBoxBirthday_Day, OK_Button );
				}
			}
		}

		/// <summary>
		/// テキストボックスにフォーカス
		/// </summary>
		private void TextBox_Id_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			TextBox_No	textBox_No					= sender as TextBox_No;

			if ( textBox_No != null &&
				 textBox_No.TextBoxNo_No.IsFocused == true )
			{
				SoftwareKeyboradNumID.SetTextBoxFocuse( textBox_No.TextBoxNo_No, OK_Button );
			}
		}

		/// <summary>
		/// フォーカス取得
		/// </summary>
		private void Recovery_GotFocus( object sender, RoutedEventArgs e )
		{
		}

		/// <summary>
		/// ボタンが押されました
		/// </summary>
		private void HOME_button_Click( object sender, RoutedEventArgs e )
		{
			if ( groupPageList != null )
			{
				groupPageList.SetRootSequence( 0, 0 );

				groupPageList.rootSelectCurrViewData.Clear();
			}
		}

		/// <summary>
		/// ボタンが押されました
		/// </summary>
		private void NewReg_button_Click( object sender, RoutedEventArgs e )
		{
			if ( groupPageList != null )
			{
				// データをクリアして登録ページ表示して新規を促す
				groupPageList.rootSelectCurrViewData.Clear();

				// Both this button and EditReg_button_Click switch to sequence 1; here the
				// selection is cleared first.
				groupPageList.SetSequence( 1 );
			}
		}

		/// <summary>
		/// 選択されているＩＤ情報を編集する
		/// </summary>
		private void EditReg_button_Click( object sender, RoutedEventArgs e )
		{
			if ( groupPageList != null )
			{
				// ユーザを指定していない時はクリアして修正して表示する
				if ( listview.SelectedItems.Count != 0 )
				{
					// With a row selected, that ID_Data becomes the shared selection; otherwise
					// the selection is cleared, and sequence 1 opens either way.
					groupPageList.rootSelectCurrViewData.SetID_Data( (ID_Data)listview.SelectedItem );
				}
				else
				{
					groupPageList.rootSelectCurrViewData.Clear();
				}

				groupPageList.SetSequence( 1 );
			}
		}

		/// <summary>
		/// 選択されているＩＤの検査を開始する
		/// </summary>
		private void RegOk_Click( object sender, RoutedEventArgs e )
		{
			// 異常の場合は何もしない
			if ( listview.SelectedItems.Count == 0 )
			{
				return;
			}

			// Only SelectedItem is used, cast directly, so the list must hold ID_Data objects.
			groupPageList.rootSelectCurrViewData.SetID_Data( (ID_Data)listview.SelectedItem );

			groupPageList.SetRootSequence( 0, 0 );
		}

		/// <summary>
		/// 選択されているＩＤの削除を開始する
		/// </summary>
		private void RegDel_Click(object sender, RoutedEventArgs e )
		{
			// 異常の場合は何もしない
			if ( listview.SelectedItems.Count == 0 )
			{
				return;
			}

			ID_Data	idData	= (ID_Data)listview.SelectedItem;

			if ( idData != null )
			{
				string msg		= string.Format( "{0}さんのIDを削除してよろしいですか？", idData.UserName );

				// Nothing is deleted unless the user answers Yes.
				if ( WpfMessageBox.Show( "削除確認", msg, MessageBoxButton.YesNo, MessageBoxImage.Warning ) == MessageBoxResult.Yes )
				{
					// The key is read before DelSave, and the list is rebuilt from Datas
					// afterwards so the deleted row drops out; with a null DataCon nothing is
					// deleted and no message appears.
					ulong	key	= idData.ServerPrimaryKey;

					if ( groupPageList.rootID_DataOwner.DataCon != null )
					{
						groupPageList.rootID_DataOwner.DataCon.DelSave( key );

						// ビューのリストを更新する
						groupPageList.rootSelectCurrViewData.GetLimitView( groupPageList.rootID_DataOwner.DataCon.Datas,
																		   groupPageList.list_limit );
					}
				}
			}
		}

		/// <summary>
		/// リストビューがタッチアップされました
		/// </summary>
		private void Listview_TouchUp( object sender, TouchEventArgs e )
		{
		}

		/// <summary>
		/// Runs one search on the shared view data, capped at list_limit: by identifying number
		/// when the number box has text, otherwise by a birthday pattern.
		/// </summary>
		private void TrySeach_button_Click( object sender, RoutedEventArgs e )
		{
			if ( groupPageList != null )
			{
				// Any text in the number box takes priority, and the birthday boxes are then
				// ignored.
				if ( id_no.TextBoxNo_No.Text.Length > 0 )
				{
					ulong	no			= 0;

					// The text must parse as a ulong; text such as "12a" or "-1" leaves the list
					// unchanged and shows a warning naming the text.
					if ( ulong.TryParse( id_no.TextBoxNo_No.Text, out no ) )
					{
						// ビューのリストを更新する
						groupPageList.rootSelectCurrViewData.GetFindOpIdentifiNoLimitView(
																		  groupPageList.rootID_DataOwner.DataCon.Datas,
																		  groupPageList.list_limit,
																		  no );
					}
					else
					{
						string msg		= string.Format( "識別No({0})は半角数字で入力してください。", id_no.TextBoxNo_No.Text );

						WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);
					}
				}
				else
				{
					string	born		= "";
					int		year		= 0;
					int		month		= 0;
					int		day			= 0;

					// Each unparsable or empty part becomes spaces of the same width, so the
					// pattern is at least eight characters: year 1990 alone gives "1990    ", and
					// month 5 alone gives "    05  ".
					if ( int.TryParse( id_birthday.TextBoxBirthday_Year.Text, out year ) )
					{
						born	+= string.Format( "{0:D4}", year );
					}
					else
					{
						born	+= string.Format( "    " );
					}

					if ( int.TryParse( id_birthday.TextBoxBirthday_Month.Text, out month ) )
					{
						born	+= string.Format( "{0:D2}", month );
					}
					else
					{
						born	+= string.Format( "  " );
					}

					if ( int.TryParse( id_birthday.TextBoxBirthday_Day.Text, out day ) )
					{
						born	+= string.Format( "{0:D2}", day );
					}
					else
					{
						born	+= string.Format( "  " );
					}

					// Both branches make the same GetFindBirthdayLimitView call; the else branch,
					// taken when the year is not four characters and month and day are empty, only
					// adds the message first.
					if ( id_birthday.TextBoxBirthday_Year.Text.Length == 4 ||
						 id_birthday.TextBoxBirthday_Month.Text.Length >= 1 ||
						 id_birthday.TextBoxBirthday_Day.Text.Length >= 1	)
					{
						// ビューのリストを更新する
						groupPageList.rootSelectCurrViewData.GetFindBirthdayLimitView(
																		  groupPageList.rootID_DataOwner.DataCon.Datas,
																		  groupPageList.list_limit,
																		  born );

					}
					else
					{
						string msg		= string.Format( "絞り込みを解除します。" );

						WpfMessageBox.Show("確認", msg, MessageBoxButton.OK, MessageBoxImage.Warning);

						// ビューのリストを更新する
						groupPageList.rootSelectCurrViewData.GetFindBirthdayLimitView(
																		  groupPageList.rootID_DataOwner.DataCon.Datas,
																		  groupPageList.list_limit,
																		  born );
					}
				}
			}
		}

		/// <summary>
		/// プレビュータッチムーブ
		/// </summary>
		private void control_PreviewTouchMove( object sender, TouchEventArgs e )
		{
			(sender as Control).PreviewTouchMove -= new EventHandler<TouchEventArgs>(control_PreviewTouchMove);
			// Each subscription added in Listview_PreviewTouchDown handles a single move: the
			// handler removes itself from that parent, then marks the move handled.
			e.Handled							= true;
		}

		/// <summary>
		/// プレビュータッチムーブ
		/// </summary>
		private void Listview_PreviewTouchMove( object sender, TouchEventArgs e )
		{
			// Swallows touch moves on the list view so they go no further.
			e.Handled						= true;
		}

		/// <summary>
		/// プレビュータッチダウン
		/// </summary>
		private void Listview_PreviewTouchDown( object sender, TouchEventArgs e )
		{
			// Capturing the touch on the list view makes the matching TouchUp arrive here;
			// Button_TouchUp is added on each press and removes itself, so it runs once per touch.
			e.TouchDevice.Capture( (ListView) sender );

			ListView	listview			= (ListView)sender;
			listview.TouchUp				+= new EventHandler<TouchEventArgs>(Button_TouchUp);

			e.Handled						= true;

			// The nearest Control ancestor gets a one-shot PreviewTouchMove handler; when none is
			// found, only the list's own move handler applies.
			Control parent					= FindParent<Control>( listview );

			if ( parent != null )
			{
				parent.PreviewTouchMove	+= new EventHandler<TouchEventArgs>(control_PreviewTouchMove);
			}
		}

		/// <summary>
		/// プレビュータッチアップ
		/// </summary>
		private void Button_TouchUp(object sender, TouchEventArgs e)
		{
			ListView	listview			= (ListView)sender;

			listview.TouchUp				-= Button_TouchUp;

			// Releases the capture, then raises ListView.SelectedEvent on the list view.
			e.TouchDevice.Capture( null );

			RoutedEventArgs routedEvent		= new RoutedEventArgs( ListView.SelectedEvent );
			listview.RaiseEvent( routedEvent );

			e.Handled						= true;
		}

		/// <summary>
		/// 指定のコントロールの継承元のコントロールを探す
		/// </summary>
		private T FindParent<T>( DependencyObject d ) where T : DependencyObject
		{
			// The walk starts at the parent and never tests d itself; it returns null once it
			// passes the visual root without finding a T.
			while ( d != null )
			{
				d = VisualTreeHelper.GetParent( d );

				if ( d is T )
				{
					return (T)d;
				}
			}

			return null;
		}

		/// <summary>
		/// ボタンが押されました
		/// </summary>
		private void Button_PreviewTouchDown( object sender, TouchEventArgs e )
		{
			// Same touch-to-click handling as on the registration page: the touch is marked
			// handled, captured and raised as a click at touch-down.
			e.Handled						= true;

			e.TouchDevice.Capture( (RippleButton)sender );

			RippleButton	btn				= (RippleButton)sender;

			RoutedEventArgs	routedEvent		= new RoutedEventArgs( Button.ClickEvent );

			btn.RaiseEvent( routedEvent );
		}
	}
}
