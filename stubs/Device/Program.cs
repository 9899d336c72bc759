// Stand-in for the measuring device (測定装置の代わり): sends one measurement, built from the values
// on the command line with a computed pulse wave, to a serial port in the device's line format:
//   M,<ModelType>,<Systolic>,<Diastolic>,<Pulse>,<AVI>,<API>
//   W,<list>,<Timestamp>,<Cpp>,<CPbase>   (list 1 = gPILs, 2 = gdPLs, 3 = g2PIL)
//   E
// Usage: DeviceStub <port> <ModelType> <Systolic> <Diastolic> <Pulse> <AVI> <API>
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace DeviceStub
{
    class Program
    {
        const int Points = 40;

        static int Main(string[] args)
        {
            if (args.Length != 7)
            {
                Console.Error.WriteLine("Usage: DeviceStub <port> <ModelType> <Systolic> <Diastolic> <Pulse> <AVI> <API>");
                return 1;
            }
            int sys = int.Parse(args[2]);
            int dia = int.Parse(args[3]);
            int pulse = int.Parse(args[4]);
            int avi = int.Parse(args[5]);

            List<string> lines = new List<string>();
            lines.Add(string.Format("M,{0},{1},{2},{3},{4},{5}", args[1], args[2], args[3], args[4], args[5], args[6]));

            // Cuff deflation from 30 mmHg above systolic to 20 mmHg below diastolic, one point per beat;
            // the oscillation peaks at the mean arterial pressure (CPbase in 0.1 mmHg, Timestamp in ms).
            double beat = 60000.0 / pulse;
            double top = sys + 30;
            double bottom = dia - 20;
            double map = dia + (sys - dia) / 3.0;
            double width = (sys - dia) / 2.0;
            int[] amp = new int[Points];
            int[] cuff = new int[Points];
            for (int i = 0; i < Points; i++)
            {
                double p = top - (top - bottom) * i / (Points - 1);
                cuff[i] = (int)(p * 10);
                amp[i] = (int)(8000 * Math.Exp(-Math.Pow((p - map) / width, 2)));
                lines.Add(string.Format("W,1,{0},{1},{2}", (uint)(i * beat), amp[i], cuff[i]));
            }
            // Its change per beat (the speed graph: -50..100).
            for (int i = 0; i < Points; i++)
            {
                int d = (i == 0) ? 0 : (amp[i] - amp[i - 1]) / 10;
                lines.Add(string.Format("W,2,{0},{1},{2}", (uint)(i * beat), d, cuff[i]));
            }
            // One beat's wave: the ejection peak and a reflected wave that grows with AVI (0..7500).
            for (int i = 0; i < Points; i++)
            {
                double x = (double)i / Points;
                double w = 6000 * Math.Exp(-Math.Pow((x - 0.2) / 0.08, 2))
                    + (1500 + avi * 40) * Math.Exp(-Math.Pow((x - 0.5) / 0.12, 2));
                lines.Add(string.Format("W,3,{0},{1},{2}", i * 1000, (int)w, (int)(map * 10)));
            }
            lines.Add("E");

            if (args[0].StartsWith("/"))
            {
                // A Linux pty (socat pair): Mono's SerialPort.Open fails on a pty ("Inappropriate ioctl
                // for device" when it sets DTR), so the pty is written as a file.
                using (StreamWriter file = new StreamWriter(new FileStream(args[0], FileMode.Open, FileAccess.Write), Encoding.ASCII))
                {
                    file.NewLine = "\r\n";
                    foreach (string line in lines)
                    {
                        file.WriteLine(line);
                    }
                    // Let socat read everything before the pty closes (closing drops what it has not read).
                    file.Flush();
                    Thread.Sleep(500);
                }
            }
            else
            {
                using (SerialPort port = new SerialPort(args[0]))
                {
                    port.NewLine = "\r\n";
                    port.Open();
                    foreach (string line in lines)
                    {
                        port.WriteLine(line);
                    }
                    // Let the driver send everything before the port closes.
                    while (port.BytesToWrite > 0)
                    {
                        Thread.Sleep(10);
                    }
                    Thread.Sleep(100);
                }
            }
            Console.WriteLine("sent {0} lines to {1}", lines.Count, args[0]);
            return 0;
        }
    }
}
