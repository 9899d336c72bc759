using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace PASESA
{
    /// <summary>
    /// 測定装置からの受信（App.config の DevicePort のシリアルポート）
    /// 1回の測定は次の行（ASCII、各行 CR LF）：
    ///   M,ModelType,Systolic,Diastolic,Pulse,AVI,API
    ///   W,リスト,Timestamp,Cpp,CPbase    脈波1点ごと（リスト 1:gPILs 2:gdPLs 3:g2PIL）
    ///   E                                測定の終わり
    /// </summary>
    public class DeviceReceiver : IDisposable
    {
        /// <summary>
        /// 測定1回ごとの受け取り手
        /// </summary>
        private readonly Action<RawData> received;

        /// <summary>
        /// 開いたポート（SerialPort、または Linux の pty の FileStream）
        /// </summary>
        private IDisposable source;

        private Thread thread;

        public DeviceReceiver(Action<RawData> handler)
        {
            received = handler;
        }

        /// <summary>
        /// App.config の装置のポート名
        /// </summary>
        public static string PortName
        {
            get { return ConfigurationManager.AppSettings["DevicePort"]; }
        }

        /// <summary>
        /// ポートを開き、受信スレッドを開始する（開けなければ例外）
        /// </summary>
        public void Start()
        {
            Stream stream;
            if (PortName.StartsWith("/"))
            {
                // Linux の pty（socat のペア）：Mono 6.8 の SerialPort.Open は pty に DTR を設定できず
                // IOException（Inappropriate ioctl for device）になるため、ファイルとして読む。
                // Mono の FileStream は自身のバッファが満ちるまで読み続けるので、バッファなし（1）で開く
                FileStream file = new FileStream(PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                source = file;
                stream = file;
            }
            else
            {
                SerialPort port = new SerialPort(PortName);
                port.Open();
                source = port;
                stream = port.BaseStream;
            }
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            thread = new Thread(() =>
            {
                try
                {
                    Receive(reader);
                }
                catch
                {
                    // ポートが閉じられた（受け取り手の例外でも受信はここで終わる）
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 読み終わるまで、測定ごとに受け取り手へ渡す（形式に合わない測定は渡さない）
        /// </summary>
        public void Receive(TextReader reader)
        {
            RawData raw;
            while (ReadMeasurement(reader, out raw))
            {
                if (raw != null)
                {
                    received(raw);
                }
            }
        }

        /// <summary>
        /// 次の E の行までを1回の測定として読む。形式に合わない行があれば raw は null。
        /// E の前に読み終わったら false。
        /// </summary>
        public static bool ReadMeasurement(TextReader reader, out RawData raw)
        {
            RawData data = new RawData();
            bool hasM = false;
            bool bad = false;
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                string[] f = line.Split(',');
                if (f[0] == "E" && f.Length == 1)
                {
                    raw = (hasM && !bad) ? data : null;
                    return true;
                }
                if (f[0] == "M" && f.Length == 7 && !hasM)
                {
                    hasM = true;
                    bad |= !(UInt16.TryParse(f[1], NumberStyles.None, CultureInfo.InvariantCulture, out data.ModelType)
                        && UInt16.TryParse(f[2], NumberStyles.None, CultureInfo.InvariantCulture, out data.SystolicBloodPressure)
                        && UInt16.TryParse(f[3], NumberStyles.None, CultureInfo.InvariantCulture, out data.DiastolicPressure)
                        && UInt16.TryParse(f[4], NumberStyles.None, CultureInfo.InvariantCulture, out data.Pulse)
                        && UInt16.TryParse(f[5], NumberStyles.None, CultureInfo.InvariantCulture, out data.Avi)
                        && UInt16.TryParse(f[6], NumberStyles.None, CultureInfo.InvariantCulture, out data.Api));
                }
                else if (f[0] == "W" && f.Length == 5)
                {
                    CPil pil = new CPil();
                    bad |= !(UInt32.TryParse(f[2], NumberStyles.None, CultureInfo.InvariantCulture, out pil.Timestamp)
                        && Int32.TryParse(f[3], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out pil.Cpp)
                        && UInt16.TryParse(f[4], NumberStyles.None, CultureInfo.InvariantCulture, out pil.CPbase));
                    switch (f[1])
                    {
                        case "1":
                            data.gPILs.Add(pil);
                            break;
                        case "2":
                            data.gdPLs.Add(pil);
                            break;
                        case "3":
                            data.g2PIL.Add(pil);
                            break;
                        default:
                            bad = true;
                            break;
                    }
                }
                else
                {
                    bad = true;
                }
            }

            raw = null;
            return false;
        }

        /// <summary>
        /// 受信した測定を選択中のIDで保存する（ID未選択時の選択中IDはゲスト）。0:成功
        /// </summary>
        public static int Store(Result_DataOwner owner, PASESA_ViewModel view, RawData raw)
        {
            return owner.AddDataSave(raw, view.ID_Data);
        }

        /// <summary>
        /// ポートを閉じる（受信スレッドは読み取りの失敗で終わる）
        /// </summary>
        public void Dispose()
        {
            if (source != null)
            {
                source.Dispose();
                source = null;
            }
        }
    }
}
