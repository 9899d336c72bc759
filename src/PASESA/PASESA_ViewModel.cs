/*
 * Acts as the WPF binding source for a measurement screen. It holds the current patient ID record,
 * the device settings and a Result_DataView, and exposes their values as properties that mostly
 * fall back to "-" or 0 when data is missing. The constructor loads or creates the device settings
 * file, builds the data, report, graph and ID list objects, then resets the ID. Measurement data
 * comes in through SetAVE_2000PLUS_Data and GetSetAVE_2000PLUS_DataComplete, after which
 * ResultPropertyChange tells bound views to re-read every property. Printing and trend image
 * output read the same state back through this object, and the list methods refill curr_IDListView
 * with filtered ID entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Threading.Tasks;

namespace PASESA
{
	/// <summary>
	/// ViewModel
	/// </summary>
	public class PASESA_ViewModel : INotifyPropertyChanged
	{
		#region 宣言

		/// <summary>
		/// Loaded from DeviceSetting.bin by the constructor or created with defaults; every
		/// settings property below reads and writes this object and treats null as having no
		/// settings.
		/// </summary>
		public DeviceSetting curr_DeviceSetting;					// デバイス設定
		/// <summary>
		/// Zero selects the regular layout and any other value the demo layout, through
		/// GetRegularMode and GetDemoMode.
		/// </summary>
		public short curr_Mode;										// デバイスモード
		/// <summary>
		/// Backing field for the ID_Data property; the identity and birthday properties return
		/// placeholders while it is null.
		/// </summary>
		public ID_Data curr_ID;										// ID
		public ID_DatasView curr_IDListView;                        // ID_DatasView
		/// <summary>
		/// Source of every measurement, comparison and waveform property; it is created in the
		/// constructor and is not null-checked after that.
		/// </summary>
		public Result_DataView curr_DataView;						// 測定データビュー
		public PrintReport printReport;                             // 印刷レポート
		/// <summary>
		/// Writes the PNG trend images produced by OutputTrend.
		/// </summary>
		public TrendGraphBmp trendOutput;                           // グラフ描画
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// プロパティが変更される度に呼び出される
		/// 更新通知を送る
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		private void OnPropertyChanged(string propertyName)
		{
			// No handlers are attached until a view binds, so this test keeps notifications raised
			// during construction, such as the one from Clear, from failing.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Public count cap with a default of 5000; nothing in this class reads it, because callers
		/// pass their caps to SetAVE_2000PLUS_Data and the list methods.
		/// </summary>
		public short listlimit = 5000;
		#endregion 宣言

		#region コンストラクタ・デストラクタ

		// インスタンス生成時に一度だけ呼ばれるコンストラクタ
		public PASESA_ViewModel(short mode)
		{
			// デバイス設定
			curr_Mode = mode;
			// デバイス設定ファイルが無い場合は初期値で作成する
			if (SettingLoader.SettingLoader_DeviceSetting.Load("DeviceSetting.bin") == true)
			{
				// Load returned true, so the loader's instance becomes the current settings.
				curr_DeviceSetting = SettingLoader.SettingLoader_DeviceSetting.GetInstance();
			}
			else
			{
				// When loading fails, defaults are created and written straight back so that a
				// file exists next time; the result of the save is not checked.
				curr_DeviceSetting = new DeviceSetting();
				SettingLoader.SettingLoader_DeviceSetting.Save(SettingLoader.SettingLoader_Base.CAKEY, "DeviceSetting.bin", curr_DeviceSetting);
			}
			// 測定データビュー
			curr_DataView = new Result_DataView();
			// 印刷レポート
			printReport = new PrintReport();
			// グラフ描画
			trendOutput = new TrendGraphBmp();
			// ID_DatsView
			curr_IDListView= new ID_DatasView();
			// Runs last, after every helper object exists; Clear leaves curr_ID holding a fresh
			// ID_Data rather than null.
			Clear();		// 初期化
		}

		// デストラクタ
		~PASESA_ViewModel()
		{
		}
		#endregion
		#region メソッド
		public void PrintInit()
		{
			// Builds each of the four graph controls on its own task and disposes it at once.
			// Parallel.Invoke returns only after all four have finished, so whatever their
			// construction does is complete when PrintInit returns.
			Parallel.Invoke(
				() => {
					using (var graph = new GraphControl(true, true, this, false))
					{
					}
				},
				() => {
					using (var graph = new BPLevelControl(this))
					{
					}
				},
				() => {
					using (var graph = new AVILevelControl(this))
					{
					}
				},
				() => {
					using (var graph = new APILevelControl(this))
					{
					}
				});
		}
		/// <summary>
		/// Returns the report's own result for the doctor copy, or -1 when no PrintReport exists;
		/// PrintUser differs only in passing false.
		/// </summary>
		public int Print()
		{
			if (printReport != null)
			{
				// 印刷実行（ドクター様用）
				return printReport.PrintDoc(this, true);
			}
			return -1;
		}
		public int PrintUser()
		{
			if (printReport != null)
			{
				// 印刷実行（患者用）
				return printReport.PrintDoc(this, false);
			}
			return -1;
		}
		/// <summary>
		/// Returns true only when the report exists and its PDF output reports success.
		/// </summary>
		public bool PrintDocPDF()
		{
			if (printReport != null)
			{
				if (printReport.PrintDocPDF(this) != false)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// トレンドグラフファイル（画像ファイル）の作成
		/// </summary>
		public void OutputTrend()
		{
			if (trendOutput != null)
			{
				// CurrSelectSec is the chosen display time; zero means nothing is selected, so the
				// newest time in the database is used instead.
				ulong dispSec = curr_DataView.CurrSelectSec;
				ulong targetSec = curr_DataView.CurrPastSec;
				if (dispSec == 0)
				{
					dispSec = curr_DataView.GetDataBaseLastDataSec();
				}
				// Fills DataBaseLastTemp relative to dispSec, and every image below draws from
				// that same buffer.
				curr_DataView.BaseToLastTemp(dispSec, 0);
				// Six images are written in a fixed chain: ranges 1, 2 and 3 at 2400x1920, a
				// 600x480 copy of range 3 as Trend.png, then ranges 4 and 5. Each call runs only
				// if the one before it returned true, so one failure leaves every later file in
				// the chain unwritten.
				if (trendOutput.CreateGraphBmpTrend(curr_DataView.DataBaseLastTemp, 2400, 1920, 250, 0, 50, 0, 1, "過去1週間分のトレンドグラフ表示", "Trend1.png") != false)
				{
					if (trendOutput.CreateGraphBmpTrend(curr_DataView.DataBaseLastTemp, 2400, 1920, 250, 0, 50, 0, 2, "過去1ヶ月分のトレンドグラフ表示", "Trend2.png") != false)
					{
						if (trendOutput.CreateGraphBmpTrend(curr_DataView.DataBaseLastTemp, 2400, 1920, 250, 0, 50, 0, 3, "過去6ヶ月分のトレンドグラフ表示", "Trend3.png") != false)
						{
							if (trendOutput.CreateGraphBmpTrend(curr_DataView.DataBaseLastTemp, 600, 480, 250, 0, 50, 0, 3, "過去6ヶ月分のトレンドグラフ表示", "Trend.png") != false)
							{
								if (trendOutput.CreateGraphBmpTrend(curr_DataView.DataBaseLastTemp, 2400, 1920, 250, 0, 50, 0, 4, "過去1年分のトレンドグラフ表示", "Trend4.png") != false)
								{
									trendOutput.CreateGraphBmpTrend(curr_DataView.DataBaseLastTemp, 2400, 1920, 250, 0, 50, 0, 5, "過去2年分のトレンドグラフ表示", "Trend5.png");
								}
							}
						}
					}
				}
			}
		}
		public void Clear()
		{
			// Clearing the field first and then assigning through the property makes the reset
			// raise the identity notifications.
			curr_ID = null;
			this.ID_Data = new ID_Data();
		}
		/// <summary>
		/// Raises change notifications for every name a result or settings screen binds to, so all
		/// of them are re-read after new data or settings arrive.
		/// </summary>
		public void ResultPropertyChange()
		{
			// An exception from a handler is swallowed, but it also skips every name after it in
			// the list.
			try
			{
				OnPropertyChanged("GetNO");
				OnPropertyChanged("GetID");
				OnPropertyChanged("GetSex");
				OnPropertyChanged("GetAge");
				OnPropertyChanged("GetBirthday");

				OnPropertyChanged("HospitalName");
				OnPropertyChanged("DepartmentName");
				OnPropertyChanged("DoctorName");
				OnPropertyChanged("ID_ListBirthdayNotDisp");
				OnPropertyChanged("ID_ListNameNotDisp");
				OnPropertyChanged("OriginalPasswordEnable");
				OnPropertyChanged("OriginalPasswordText");
				OnPropertyChanged("PDF_ReportEnable");
				OnPropertyChanged("AutoPrintDoctor");
				OnPropertyChanged("AutoPrintPeople");
				OnPropertyChanged("GuestMeasurementOnlyMode");
				OnPropertyChanged("IdDeletionEnable");
				OnPropertyChanged("DataHistoryDeletionEnable");
				OnPropertyChanged("LoginPasswordEnable");
				OnPropertyChanged("LoginPasswordText");

				// Current measurement values, followed by the color and string forms derived from
				// them.
				OnPropertyChanged("MeasurementDateSec");
				OnPropertyChanged("SystolicBloodPressure");
				OnPropertyChanged("DiastolicPressure");
				OnPropertyChanged("Pulse");
				OnPropertyChanged("VascularAge");
				OnPropertyChanged("Avi");
				OnPropertyChanged("AviColorForeground");
				OnPropertyChanged("AviColorStroke");
				OnPropertyChanged("AviColorFill");
				OnPropertyChanged("AviString");
				OnPropertyChanged("Api");
				OnPropertyChanged("ApiColorForeground");
				OnPropertyChanged("ApiColorStroke");
				OnPropertyChanged("ApiColorFill");
				OnPropertyChanged("ApiString");
				OnPropertyChanged("InspectionTime");
				OnPropertyChanged("RealTime");
				// 結果画面が表示する文字列
				OnPropertyChanged("GetAgeString");
				OnPropertyChanged("SystolicBloodPressureString");
				OnPropertyChanged("DiastolicPressureString");
				OnPropertyChanged("PulsePressureString");
				OnPropertyChanged("VascularAgeString");

				// 比較データ
				OnPropertyChanged("SystolicBloodPressurePrev");
				OnPropertyChanged("DiastolicPressurePrev");
				OnPropertyChanged("PulsePrev");
				OnPropertyChanged("VascularAgePrev");
				OnPropertyChanged("AviPrev");
				OnPropertyChanged("AviPrevString");
				OnPropertyChanged("ApiPrev");
				OnPropertyChanged("ApiPrevString");
				OnPropertyChanged("InspectionTimePrev");

				OnPropertyChanged("GetRegularMode");
				OnPropertyChanged("GetDemoMode");
				// Several names here repeat ones raised above; a second notification only makes
				// the binding read the value again.
				OnPropertyChanged("ID_ListBirthdayNotDisp");
				OnPropertyChanged("DataHistoryDeletionEnable");
				OnPropertyChanged("DataHistoryDeletionVisible");
				OnPropertyChanged("IdDeletionEnable");
				OnPropertyChanged("IdDeletionVisible");
				OnPropertyChanged("PDF_ReportEnable");
				OnPropertyChanged("ID_ListNameNotDisp");
				OnPropertyChanged("ID_ListBirthdayNotDispWidth");
				OnPropertyChanged("ID_ListNameNotDispWidth");
			}
			catch { }
		}
		/// <summary>
		/// 装置から最新データを取り込み解析を行う
		/// </summary>
		public bool GetSetAVE_2000PLUS_DataComplete()
		{

			// データ読取＆解析
			if (curr_DataView.GetResultBase() && curr_DataView.GetResultLast())
			{
				// GetResultLast runs only if GetResultBase succeeded, and the views are refreshed
				// only when both succeed.
				ResultPropertyChange();
				return true;
			}
			return false;
		}

		public bool SetAVE_2000PLUS_Data(List<AVE_2000PLUS_Data> srclist,short limit_max)
		{
			if (srclist!=null)
			{
				int num = srclist.Count;
				// A limit_max of zero means no cap; otherwise, for example, 6000 records with a
				// cap of 5000 keep only the first 5000.
				if (limit_max!=0 && num > limit_max)
				{
					num = limit_max;
				}
				try { 
					// GetRange copies the leading num records into a new list; any exception here,
					// including one from a null curr_ID, is reported as false.
					curr_DataView.BaseSet(srclist.GetRange(0, num), curr_ID.Birthday); }
				catch { return false; }
				return true;
			}
			return false;
		}

		public bool SetID_Data(ID_Data src)
		{
			// A null argument leaves the current ID untouched and returns false.
			if (src != null)
			{
				ID_Data = src;
				return true;
			}
			return false;
		}
		#endregion メソッド

		#region プロパティ

		// ID
		[XmlIgnore]
		public ID_Data ID_Data
		{
			get
			{
				// Returns curr_ID as it is, so null when no ID is set.
				if (curr_ID != null)
				{
					return curr_ID;
				}
				return null;
			}
			set
			{
				// Only the five identity names are raised here; measurement-dependent names such
				// as GetAgeString wait for ResultPropertyChange.
				curr_ID = value;
				OnPropertyChanged("GetNO");
				OnPropertyChanged("GetID");
				OnPropertyChanged("GetSex");
				OnPropertyChanged("GetAge");
				OnPropertyChanged("GetBirthday");
			}
		}
		[XmlIgnore]
		public string GetUserName
		{
			get
			{
				if (curr_ID != null)
				{
					// Both keys being zero marks a guest record, which is shown as "-" instead of
					// a name.
					if ((curr_ID.AssignedServerNo == 0) && (curr_ID.UserPrimaryKey == 0))
					{
						return "-";
					}
					return curr_ID.UserName;
				}
				return "-";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string GetNO
		{
			get
			{
				if (curr_ID != null)
				{
					return curr_ID.OpIdentifiNo.ToString();
				}
				return "-";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string GetID
		{
			get
			{
				if (curr_ID != null)
				{
					if ((curr_ID.AssignedServerNo == 0) && (curr_ID.UserPrimaryKey == 0))
					{
						return "Guest ID";
					}
					// Each key is printed as eight upper-case hex digits, so keys 26 and 255 give
					// 0000001A-000000FF.
					return curr_ID.AssignedServerNo.ToString("X8") + "-" + curr_ID.UserPrimaryKey.ToString("X8");
				}
				return "Guest ID";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string GetSex
		{
			get
			{
				if (curr_ID != null)
				{
					return curr_ID.GetSex;
				}
				return "-";
			}
			set
			{
			}
		}
		// 生年月日
		[XmlIgnore]
		public string GetBirthday
		{
			get
			{
				if (curr_ID != null)
				{
					return curr_ID.GetBirthday;
				}
				return "-";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string BirthdayYear
		{
			get
			{
				if (curr_ID != null)
				{
					// Birthday is read as yyyyMMdd: characters 0-3 are the year, 4-5 the month and
					// 6-7 the day; a shorter string gives "-".
					if (curr_ID.Birthday.Length >= 8)
					{
						return curr_ID.Birthday.Substring(0, 4);
					}
					return "-";
				}
				return "-";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string BirthdayMonth
		{
			get
			{
				if (curr_ID != null)
				{
					if (curr_ID.Birthday.Length >= 8)
					{
						return curr_ID.Birthday.Substring(4, 2);
					}
					return "-";
				}
				return "-";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string BirthdayDay
		{
			get
			{
				if (curr_ID != null)
				{
					if (curr_ID.Birthday.Length >= 8)
					{
						return curr_ID.Birthday.Substring(6, 2);
					}
					return "-";
				}
				return "-";
			}
			set
			{
			}
		}
		[XmlIgnore]
		public UInt16 GetAge
		{
			get
			{
				int age = 0;
				if (curr_ID != null)
				{
					// Age is computed at the measurement's date, not today: MeasurementDateSec is
					// turned into a yyyyMMdd string and compared with the birthday by
					// ID_Data.GetAge.
					DateTime srcDateTime = PasesaMeasurementData.ConvetTotalSecondsToDateTime(curr_DataView.MeasurementDateSec);
					age = ID_Data.GetAge( String.Format("{0:D4}{1:D2}{2:D2}", srcDateTime.Year, srcDateTime.Month, srcDateTime.Day), curr_ID.Birthday);
					// A negative result is shown as 0, and 0 also stands for no ID; the comparison
					// properties below hide their values whenever age is 0.
					if (age >= 0)
					{
						return (UInt16)age;
					}
					return 0;
				}
				return (UInt16)age;
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string GetAgeString
		{
			get
			{
				// Zero, which covers both no ID and an unusable age, is shown as "-".
				if (GetAge == 0)
				{
					return "-";
				}
				return GetAge.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string SystolicBloodPressureString
		{
			get
			{
				// As in every ...String property here, a zero reading means no value and is shown
				// as "-".
				if (SystolicBloodPressure == 0)
				{
					return "-";
				}
				return SystolicBloodPressure.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string SystolicBloodPressurePrevString
		{
			get
			{
				if (SystolicBloodPressurePrev == 0)
				{
					return "-";
				}
				return SystolicBloodPressurePrev.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string DiastolicPressureString
		{
			get
			{
				if (DiastolicPressure == 0)
				{
					return "-";
				}
				return DiastolicPressure.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string DiastolicPressurePrevString
		{
			get
			{
				if (DiastolicPressurePrev == 0)
				{
					return "-";
				}
				return DiastolicPressurePrev.ToString();
			}
			set
			{
			}
		}

		[XmlIgnore]
		public string PulseString
		{
			get
			{
				if (Pulse == 0)
				{
					return "-";
				}
				return Pulse.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string PulsePrevString
		{
			get
			{
				if (PulsePrev == 0)
				{
					return "-";
				}
				return PulsePrev.ToString();
			}
			set
			{
			}
		}

		[XmlIgnore]
		public string PulsePressureString
		{
			get
			{
				if (PulsePressure == 0)
				{
					return "-";
				}
				return PulsePressure.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string PulsePressurePrevString
		{
			get
			{
				if (PulsePressurePrev == 0)
				{
					return "-";
				}
				return PulsePressurePrev.ToString();
			}
			set
			{
			}
		}

		[XmlIgnore]
		public string VascularAgeString
		{
			get
			{
				if (VascularAge == 0)
				{
					return "-";
				}
				return VascularAge.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string VascularAgePrevString
		{
			get
			{
				if (VascularAgePrev == 0)
				{
					return "-";
				}
				return VascularAgePrev.ToString();
			}
			set
			{
			}
		}

		/// <summary>
		/// 波形グラフ
		/// </summary>
		[XmlIgnore]
		public List<CPil> gPILs
		{
			// The waveform lists are handed out directly from curr_DataView; like every empty
			// setter in this class, writes are accepted and discarded.
			get { return curr_DataView.gPILs; }
			set { }
		}
		/// <summary>
		/// グラフ上塗りつぶし領域
		/// </summary>
		[XmlIgnore]
		public List<CPil> gdPLs
		{
			get	{ return curr_DataView.gdPLs; }
			set	{ }
		}
		/// <summary>
		/// グラフ上直接描いた線
		/// </summary>
		[XmlIgnore]
		public List<CPil> g2PIL
		{
			get	{ return curr_DataView.g2PIL; }
			set	{ }
		}
		// 最高血圧
		[XmlIgnore]
		public UInt16 SystolicBloodPressure
		{
			get { return curr_DataView.SystolicBloodPressure; }
			set { }
		}
		// 最高血圧_比較
		[XmlIgnore]
		public UInt16 SystolicBloodPressurePrev
		{
			get
			{
				// Comparison values are shown only while GetAge is positive; otherwise 0 is
				// returned, so the matching ...PrevString property shows "-".
				if (GetAge == 0)
				{
					return 0;
				}
				return curr_DataView.SystolicBloodPressurePrev;
			}
			set { }
		}
		// 最低血圧
		[XmlIgnore]
		public UInt16 DiastolicPressure
		{
			get { return curr_DataView.DiastolicPressure; }
			set { }
		}
		// 最低血圧_比較
		[XmlIgnore]
		public UInt16 DiastolicPressurePrev
		{
			get
			{
				if (GetAge == 0)
				{
					return 0;
				}
				return curr_DataView.DiastolicPressurePrev;
			}
			set { }
		}
		// 脈拍数
		[XmlIgnore]
		public UInt16 Pulse
		{
			get { return curr_DataView.Pulse; }
			set { }
		}
		// 脈拍数_比較
		[XmlIgnore]
		public UInt16 PulsePrev
		{
			get
			{
				if (GetAge == 0)
				{
					return 0;
				}
				return curr_DataView.PulsePrev;
			}
			set { }
		}
		// 脈圧
		[XmlIgnore]
		public UInt16 PulsePressure
		{
			// Pulse pressure is systolic minus diastolic; for example, 120 and 80 give 40.
			get { return (UInt16)(curr_DataView.SystolicBloodPressure - curr_DataView.DiastolicPressure); }
			set { }
		}
		// 脈圧_比較
		[XmlIgnore]
		public UInt16 PulsePressurePrev
		{
			get
			{
				if (GetAge == 0)
				{
					return 0;
				}
				// The same difference for the comparison record, suppressed along with the other
				// Prev values when age is 0.
				return (UInt16)(curr_DataView.SystolicBloodPressurePrev - curr_DataView.DiastolicPressurePrev);
			}
			set { }
		}
		// 血管年齢
		[XmlIgnore]
		public UInt16 VascularAge
		{
			get { return curr_DataView.VascularAge; }
			set { }
		}
		// 血管年齢_比較
		[XmlIgnore]
		public UInt16 VascularAgePrev
		{
			get
			{
				if (GetAge == 0)
				{
					return 0;
				}
				return curr_DataView.VascularAgePrev;
			}
			set { }
		}
		// AVI
		[XmlIgnore]
		public UInt16 Avi
		{
			get { return curr_DataView.Avi; }
			set { }
		}
		[XmlIgnore]
		public SolidColorBrush AviColorForeground
		{
			get
			{
				// AVI bands: up to 19 is blue, 20 to 29 yellow, 30 and above red; each read
				// allocates a new brush.
				if (curr_DataView.Avi <= 19)
				{
					return new SolidColorBrush(Colors.Blue);
				}
				else if (curr_DataView.Avi <= 29)
				{
					return new SolidColorBrush(Colors.Yellow);
				}
				return new SolidColorBrush(Colors.Red);
			}
			set { }
		}
		[XmlIgnore]
		public SolidColorBrush AviColorStroke
		{
			get
			{
				if (curr_DataView.Avi <= 19)
				{
					return new SolidColorBrush(Colors.RoyalBlue);
				}
				else if (curr_DataView.Avi <= 29)
				{
					return new SolidColorBrush(Colors.Yellow);
				}
				return new SolidColorBrush(Colors.Red);
			}
			set { }
		}
		[XmlIgnore]
		public SolidColorBrush AviColorFill
		{
			get
			{
				if (curr_DataView.Avi <= 19)
				{
					// The fill colors use alpha 51, which is 20 percent of 255, so the band shows
					// as a light tint; the bands match AviColorForeground.
					return new SolidColorBrush(Color.FromArgb(51, 30, 144, 255));
				}
				else if (curr_DataView.Avi <= 29)
				{
					return new SolidColorBrush(Color.FromArgb(51, 255, 255, 102));
				}
				return new SolidColorBrush(Color.FromArgb(51, 255, 0, 102));
			}
			set { }
		}
		[XmlIgnore]
		public string AviString
		{
			get
			{
				if (curr_DataView.Avi == 0)
				{
					return "-";
				}
				return curr_DataView.Avi.ToString();
			}
			set { }
		}
		// AVI_比較
		[XmlIgnore]
		public UInt16 AviPrev
		{
			get
			{
				if (GetAge == 0)
				{
					return 0;
				}
				return curr_DataView.AviPrev;
			}
			set { }
		}
		[XmlIgnore]
		public string AviPrevString
		{
			get
			{
				// Shows "-" both when comparisons are suppressed and when no comparison value
				// exists.
				if (GetAge == 0)
				{
					return "-";
				}
				else if (curr_DataView.AviPrev == 0)
				{
					return "-";
				}
				return curr_DataView.AviPrev.ToString();
			}
			set { }
		}

		// API
		[XmlIgnore]
		public UInt16 Api
		{
			get { return curr_DataView.Api; }
			set { }
		}
		[XmlIgnore]
		public SolidColorBrush ApiColorForeground
		{
			get
			{
				// The API bands sit five above the AVI ones: up to 24 is blue, 25 to 34 yellow, 35
				// and above red.
				if (curr_DataView.Api <= 24)
				{
					return new SolidColorBrush(Colors.Blue);
				}
				else if (curr_DataView.Api <= 34)
				{
					return new SolidColorBrush(Colors.Yellow);
				}
				return new SolidColorBrush(Colors.Red);
			}
			set { }
		}
		[XmlIgnore]
		public SolidColorBrush ApiColorStroke
		{
			get
			{
				if (curr_DataView.Api <= 24)
				{
					return new SolidColorBrush(Colors.RoyalBlue);
				}
				else if (curr_DataView.Api <= 34)
				{
					return new SolidColorBrush(Colors.Yellow);
				}
				return new SolidColorBrush(Colors.Red);
			}
			set { }
		}
		[XmlIgnore]
		public SolidColorBrush ApiColorFill
		{
			get
			{
				if (curr_DataView.Api <= 24)
				{
					return new SolidColorBrush(Color.FromArgb(51, 30, 144, 255));
				}
				else if (curr_DataView.Api <= 34)
				{
					return new SolidColorBrush(Color.FromArgb(51, 255, 255, 102));
				}
				return new SolidColorBrush(Color.FromArgb(51, 255, 0, 102));
			}
			set { }
		}
		[XmlIgnore]
		public string ApiString
		{
			get
			{
				if (curr_DataView.Api == 0)
				{
					return "-";
				}
				return curr_DataView.Api.ToString();
			}
			set { }
		}
		// API_比較
		[XmlIgnore]
		public UInt16 ApiPrev
		{
			get
			{
				if (GetAge == 0)
				{
					return 0;
				}
				return curr_DataView.ApiPrev;
			}
			set { }
		}
		[XmlIgnore]
		public string ApiPrevString
		{
			get
			{
				if (GetAge == 0)
				{
					return "-";
				}
				else if (curr_DataView.ApiPrev == 0)
				{
					return "-";
				}
				return curr_DataView.ApiPrev.ToString();
			}
			set { }
		}
		// 検査実施時間
		[XmlIgnore]
		public string InspectionTime
		{
			get { return curr_DataView.InspectionTime; }
			set { }
		}
		// 検査実施時間_比較
		[XmlIgnore]
		public string InspectionTimePrev
		{
			get
			{
				// Shows "-" instead of a comparison time when comparisons are suppressed.
				if (GetAge == 0)
				{
					return "-";
				}
				return curr_DataView.InspectionTimePrev;
			}
			set { }
		}

		[XmlIgnore]
		public string RealTime
		{
			get
			{
				// Formatted from the clock on each read as year/MM/dd HH:mm; a bound view only
				// shows a new time when RealTime is notified, as ResultPropertyChange does.
				return string.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute);
			}
			set
			{
			}
		}
		[XmlIgnore]
		public string SoftWareVersion
		{
			get
			{
				// ProductVersion comes from the version resource of the file that holds the
				// executing assembly.
				return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion.ToString();
			}
			set
			{
			}
		}

		[XmlIgnore]
		public string HospitalName
		{
			get
			{
				// A missing settings object and a missing name both read as an empty string.
				if (curr_DeviceSetting == null)
				{
					return "";
				}
				if (curr_DeviceSetting.HospitalName == null)
				{
					return "";
				}
				return curr_DeviceSetting.HospitalName;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				// The setter writes only when settings exist and the stored name is already
				// non-null; changes stay in memory, since none of these setters saves the file.
				if (curr_DeviceSetting.HospitalName == null)
				{
					return;
				}
				curr_DeviceSetting.HospitalName = value;
			}
		}

		[XmlIgnore]
		public string DepartmentName
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return "";
				}
				if (curr_DeviceSetting.DepartmentName == null)
				{
					return "";
				}
				return curr_DeviceSetting.DepartmentName;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				if (curr_DeviceSetting.DepartmentName == null)
				{
					return;
				}
				curr_DeviceSetting.DepartmentName = value;
			}
		}
		[XmlIgnore]
		public string DoctorName
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return "";
				}
				if (curr_DeviceSetting.DoctorName == null)
				{
					return "";
				}
				return curr_DeviceSetting.DoctorName;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				if (curr_DeviceSetting.DoctorName == null)
				{
					return;
				}
				curr_DeviceSetting.DoctorName = value;
			}
		}
		[XmlIgnore]
		public Visibility GetRegularMode
		{
			get
			{
				// For any curr_Mode, exactly one of GetRegularMode and GetDemoMode is Visible.
				if (curr_Mode == 0)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
			set
			{
			}
		}
		[XmlIgnore]
		public Visibility GetDemoMode
		{
			get
			{
				if (curr_Mode == 0)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
			set
			{
			}
		}

		[XmlIgnore]
		public bool ID_ListBirthdayNotDisp
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.ID_ListBirthdayNotDisp;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.ID_ListBirthdayNotDisp = value;
			}
		}

		[XmlIgnore]
		public bool DataHistoryDeletionEnable
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.DataHistoryDeletionEnable;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.DataHistoryDeletionEnable = value;
			}
		}

		[XmlIgnore]
		public bool DataHistoryDeletionVisible
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				// Returns the inverse of DataHistoryDeletionEnable, and its setter stores the
				// inverse, so the two properties are two views of one flag.
				return !curr_DeviceSetting.DataHistoryDeletionEnable;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.DataHistoryDeletionEnable = !value;
			}
		}

		[XmlIgnore]
		public bool IdDeletionEnable
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.IdDeletionEnable;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.IdDeletionEnable = value;
			}
		}

		[XmlIgnore]
		public bool IdDeletionVisible
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				// The same inverse pairing, here with IdDeletionEnable.
				return !curr_DeviceSetting.IdDeletionEnable;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.IdDeletionEnable = !value;
			}
		}

		[XmlIgnore]
		public bool PDF_ReportEnable
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.PDF_ReportEnable ;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.PDF_ReportEnable = value;
			}
		}
		[XmlIgnore]
		public bool AutoPrintDoctor
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.AutoPrintDoctor;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.AutoPrintDoctor = value;
			}
		}
		[XmlIgnore]
		public bool AutoPrintPeople
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.AutoPrintPeople;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.AutoPrintPeople = value;
			}
		}
		[XmlIgnore]
		public bool GuestMeasurementOnlyMode
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.GuestMeasurementOnlyMode;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.GuestMeasurementOnlyMode = value;
			}
		}
		[XmlIgnore]
		public bool ID_ListNameNotDisp
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.ID_ListNameNotDisp;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.ID_ListNameNotDisp = value;
			}
		}
		[XmlIgnore]
		public Double ID_ListBirthdayNotDispWidth
		{
			get
			{
				// A width of 0 hides the birthday column when the setting asks for it, and with no
				// settings the column keeps its 150 width. There is no setter, so bound views only
				// see a change through ResultPropertyChange.
				if (curr_DeviceSetting == null)
				{
					return 150;
				}
				if (curr_DeviceSetting.ID_ListBirthdayNotDisp)
				{
					return 0;
				}
				return 150;
			}
		}
		[XmlIgnore]
		public Double ID_ListNameNotDispWidth
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					// The same rule for the name column, with a width of 300.
					return 300;
				}
				if (curr_DeviceSetting.ID_ListNameNotDisp)
				{
					return 0;
				}
				return 300;
			}
		}
		[XmlIgnore]
		public bool OriginalPasswordEnable
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.OriginalPasswordEnable;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.OriginalPasswordEnable = value;
			}
		}
		[XmlIgnore]
		public string OriginalPasswordText
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return "";
				}
				// Unlike the name properties, a null stored password is returned as null rather
				// than as an empty string.
				return curr_DeviceSetting.OriginalPasswordText;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.OriginalPasswordText = value;
			}
		}
		[XmlIgnore]
		public bool LoginPasswordEnable
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return false;
				}
				return curr_DeviceSetting.LoginPasswordEnable;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.LoginPasswordEnable = value;
			}
		}
		[XmlIgnore]
		public string LoginPasswordText
		{
			get
			{
				if (curr_DeviceSetting == null)
				{
					return "";
				}
				return curr_DeviceSetting.LoginPasswordText;
			}
			set
			{
				if (curr_DeviceSetting == null)
				{
					return;
				}
				curr_DeviceSetting.LoginPasswordText = value;
			}
		}
		#endregion プロパティ

		#region リフレクションデバッグ用
		/// <summary>
		/// リフレクション
		/// </summary>
		public String[] getVariableName()
		{
			// Lists only public instance fields such as curr_Mode and listlimit; properties and
			// private fields such as lastItem are not included.
			return typeof(PASESA_ViewModel).GetFields(BindingFlags.Instance | BindingFlags.Public)
						.Select
						(
							f => f.Name
						).ToArray();
		}
		/// <summary>
		/// リフレクション
		/// </summary>
		public FieldInfo[] getVariable()
		{
			return typeof(PASESA_ViewModel).GetFields(BindingFlags.Instance | BindingFlags.Public);
		}
		/// <summary>
		/// リフレクション
		/// </summary>
		public MethodInfo[] getMethodInfoVariable()
		{
			// Also includes the public property accessors and the public instance methods
			// inherited from object, not only the methods declared here.
			return typeof(PASESA_ViewModel).GetMethods(BindingFlags.Instance | BindingFlags.Public);
		}
		#endregion リフレクションデバッグ用

		/// <summary>
		/// Empties the ID list view, then adds entries whose Status is 1 in source order until the
		/// limit is reached.
		/// </summary>
		public void GetLimitView(List<ID_Datas> srcDatas, UInt32 limit)
		{
			UInt32 viewsNo = 0;
			if (curr_IDListView != null)
			{

				// When the view holds items, this operation clears them; when it is empty, the
				// operation returns null and changes nothing.
				curr_IDListView.idDataView.DoOperation((currentItems) =>
				{
					if (currentItems.Count <= 0)
					{
						if (currentItems.Count <= 0)
						{
							return null;
						}
						else
						{
							return currentItems.RemoveAt(0);
						}
					}
					else
					{
						return currentItems.Clear();
					}
				});
			}
			if (srcDatas != null)
			{
				foreach (var oneid in srcDatas)
				{
					if (oneid.idData != null)
					{
						foreach (var onedata in oneid.idData)
						{
							if (onedata.Status == 1)
							{
								// The lambda stores the entry in lastItem and returns it as the
								// item to add.
								curr_IDListView.idDataView.DoAdd((currentItems) => {
									return lastItem = onedata;
								});
								viewsNo++;
							}
							// The count is checked after every entry, whether or not it was added,
							// so a limit of 0 ends the scan at the first entry and adds it only if
							// its Status is 1.
							if (viewsNo >= limit)
								return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same clearing and limit rules as GetLimitView, but also matches each entry
		/// against an eight-character yyyyMMdd Birthday; a Birthday of any other length adds
		/// nothing.
		/// </summary>
		public void GetFindBirthdayLimitView(List<ID_Datas> srcDatas, UInt32 limit, string Birthday)
		{
			UInt32 viewsNo = 0;
			if (curr_IDListView != null)
			{

				curr_IDListView.idDataView.DoOperation((currentItems) =>
				{
					if (currentItems.Count <= 0)
					{
						if (currentItems.Count <= 0)
						{
							return null;
						}
						else
						{
							return currentItems.RemoveAt(0);
						}
					}
					else
					{
						return currentItems.Clear();
					}
				});
			}
			if (srcDatas != null)
			{
				foreach (var oneid in srcDatas)
				{
					if (oneid.idData != null)
					{
						foreach (var onedata in oneid.idData)
						{
							if (Birthday.Length==8 )
							{
								bool year_OK = false;
								bool month_OK = false;
								bool day_OK = false;
								Int32 setYear;
								// The search parts are parsed again for every entry; a part that
								// is not a number acts as a wildcard in the checks below.
								bool setYearRes = Int32.TryParse(Birthday.Substring(0, 4), out setYear);
								Int32 setMonth;
								bool setMonthRes = Int32.TryParse(Birthday.Substring(4, 2), out setMonth);
								Int32 setDay;
								bool setDayRes = Int32.TryParse(Birthday.Substring(6, 2), out setDay);
								// Each stored birthday is parsed with Int32.Parse at the yyyyMMdd
								// positions, so it must hold digits there. One that is empty or
								// shorter cannot match and is skipped.
								if (onedata.Birthday == null || onedata.Birthday.Length < 8)
								{
									continue;
								}
								if (Int32.Parse(onedata.Birthday.Substring(0, 4)) == setYear)
								{
									year_OK= true;
								}
								if (Int32.Parse(onedata.Birthday.Substring(4, 2)) == setMonth)
								{
									month_OK = true;
								}
								if (Int32.Parse(onedata.Birthday.Substring(6, 2)) == setDay)
								{
									day_OK = true;
								}
								// These overrides come after the comparisons, so a search part
								// that failed to parse matches every stored value; if only the
								// month part fails, for example, the year and day alone decide the
								// match.
								if(setYearRes==false )
								{
									year_OK = true;
								}
								if (setMonthRes == false)
								{
									month_OK = true;
								}
								if (setDayRes == false)
								{
									day_OK = true;
								}
								if (year_OK)
								{
									if (month_OK)
									{
										if (day_OK)
										{
											if (onedata.Status == 1)
											{
												curr_IDListView.idDataView.DoAdd((currentItems) => {
													return lastItem = onedata;
												});
												viewsNo++;
											}
											// Unlike in GetLimitView, the limit is checked only
											// for entries whose birthday matched.
											if (viewsNo >= limit)
												return;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		public void GetFindOpIdentifiNoLimitView(List<ID_Datas> srcDatas, UInt32 limit, UInt64 srcOpIdentifiNo)
		{
			UInt32 viewsNo = 0;
			if (curr_IDListView != null)
			{

				curr_IDListView.idDataView.DoOperation((currentItems) =>
				{
					if (currentItems.Count <= 0)
					{
						if (currentItems.Count <= 0)
						{
							return null;
						}
						else
						{
							return currentItems.RemoveAt(0);
						}
					}
					else
					{
						return currentItems.Clear();
					}
				});
			}
			if (srcDatas != null)
			{
				foreach (var oneid in srcDatas)
				{
					if (oneid.idData != null)
					{
						foreach (var onedata in oneid.idData)
						{
							// Matches the numeric identifier exactly, and the limit is checked
							// only for matching entries.
							if( srcOpIdentifiNo==onedata.OpIdentifiNo)
							{
								if (onedata.Status == 1)
								{
									curr_IDListView.idDataView.DoAdd((currentItems) => {
										return lastItem = onedata;
									});
									viewsNo++;
								}
								if (viewsNo >= limit)
									return;
							}
						}
					}
				}
			}
		}

		public void GetFindOpIdentifiLabelLimitView(List<ID_Datas> srcDatas, UInt32 limit, string  srcOpIdentifiLabel)
		{
			UInt32 viewsNo = 0;
			if (curr_IDListView != null)
			{

				curr_IDListView.idDataView.DoOperation((currentItems) =>
				{
					if (currentItems.Count <= 0)
					{
						if (currentItems.Count <= 0)
						{
							return null;
						}
						else
						{
							return currentItems.RemoveAt(0);
						}
					}
					else
					{
						return currentItems.Clear();
					}
				});
			}
			if (srcDatas != null)
			{
				foreach (var oneid in srcDatas)
				{
					if (oneid.idData != null)
					{
						foreach (var onedata in oneid.idData)
						{
							// Plain string equality is exact and case-sensitive, and a null label
							// matches only entries whose label is also null.
							if (srcOpIdentifiLabel == onedata.OpIdentifiLabel)
							{
								if (onedata.Status == 1)
								{
									curr_IDListView.idDataView.DoAdd((currentItems) => {
										return lastItem = onedata;
									});
									viewsNo++;
								}
								if (viewsNo >= limit)
									return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows at most one entry. The scan ends at the first ServerPrimaryKey match, which is
		/// added only if its Status is 1, so later entries with the same key are never considered.
		/// </summary>
		public void GetFindPrimary(List<ID_Datas> srcDatas, UInt64 ServerPrimaryKey)
		{
			if (curr_IDListView != null)
			{

				curr_IDListView.idDataView.DoOperation((currentItems) =>
				{
					if (currentItems.Count <= 0)
					{
						if (currentItems.Count <= 0)
						{
							return null;
						}
						else
						{
							return currentItems.RemoveAt(0);
						}
					}
					else
					{
						return currentItems.Clear();
					}
				});
			}
			if (srcDatas != null)
			{
				foreach (var oneid in srcDatas)
				{
					if (oneid.idData != null)
					{
						foreach (var onedata in oneid.idData)
						{
							if ( onedata.ServerPrimaryKey == ServerPrimaryKey)
							{
								if (onedata.Status == 1)
								{
									curr_IDListView.idDataView.DoAdd((currentItems) => {
										return lastItem= onedata;
									});
								}
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds the entry most recently passed to DoAdd by the list methods; it is written only
		/// inside those lambdas.
		/// </summary>
		private ID_Data lastItem;
	}
}
