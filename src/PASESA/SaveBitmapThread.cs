/*
 * Writes bitmaps to single-page PDF files on a background thread. Set copies a bitmap into a
 * SingleBitmap and enqueues it, holding a lock on the queue, the only state shared between
 * threads. The worker started by the constructor wakes when Close signals the exit event or every
 * 100 ms, drains the whole queue, and only then leaves its loop. Items already queued when Close
 * is signaled are therefore still written in that last pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;


namespace PASESA
{
    //--------------------------------------------------
    // Print
    //--------------------------------------------------
    public class PdfPrintThread
    {
        private Thread thread;
        private AutoResetEvent evntExit;

        private Queue<SingleBitmap> SaveBitmapQueue;

        /// <summary>
        /// The worker starts at once, so Set may be called as soon as construction returns.
        /// </summary>
        public PdfPrintThread()
        {
            SaveBitmapQueue = new Queue<SingleBitmap>();
            evntExit = new AutoResetEvent(false);
            thread = new Thread(new ThreadStart(this.T_BITMAP));
            thread.Start();
        }

        /// <summary>
        /// Returns without waiting for the worker to finish its final drain.
        /// </summary>
        public void Close()
        {
            evntExit.Set();
        }

        public void Set(Bitmap src, string path)
        {
            if (SaveBitmapQueue != null)
            {
                lock (SaveBitmapQueue)
                {
                    // SingleBitmap stores its own copy, so the caller may dispose or reuse src
                    // right after this returns.
                    SaveBitmapQueue.Enqueue(new SingleBitmap(src, path));
                }
            }
        }

        private void T_BITMAP()
        {
            int WAIT = 0;
            int C = 0;
            
            bool exit = false;

            while (exit == false)
            {
                // WaitAny returns 0 when evntExit is signaled and WaitHandle.WaitTimeout after 100
                // ms; because it is an AutoResetEvent, the signal is consumed here.
                WAIT = WaitHandle.WaitAny(new WaitHandle[] { evntExit }, 100);
                if (WAIT == 0) //evntExit.Set()のとき
                {
                    exit = true;
                }

                lock (SaveBitmapQueue)
                {
                    // This count is a snapshot; items added later are still picked up by the drain
                    // loop below, which rechecks under the lock.
                    C = SaveBitmapQueue.Count();
                }
                if (C > 0)
                {
                    while (true)
                    {
                        SingleBitmap single;
                        // The lock is held only to dequeue one item, so Set is not blocked while
                        // the PDF is rendered and saved.
                        lock (SaveBitmapQueue)
                        {
                            if (SaveBitmapQueue.Count == 0)
                            {
                                break;
                            }
                            single = SaveBitmapQueue.Dequeue();
                        }

                        if (single != null)
                        {
                            //save pdf
                            using (var doc = new PdfSharp.Pdf.PdfDocument())
                            {
                                var page = doc.AddPage();
                                using (var img = cPrintOutMgr.ToXImage(single.output_bmp))
                                {
                                    // page size in points (1/72 inch)
                                    page.Width = PdfSharp.Drawing.XUnit.FromPoint(img.PointWidth);
                                    page.Height = PdfSharp.Drawing.XUnit.FromPoint(img.PointHeight);

                                    // draw in page
                                    using (var gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                                    {
                                        gfx.DrawImage(img, 0, 0);
                                    }
                                }

                                // A PDF that cannot be saved is skipped; its bitmap copy is still
                                // released and the remaining items are written.
                                try
                                {
                                    doc.Save(single.save_main_fullpath);
                                }
                                catch
                                {
                                }
                            }


                            // Disposes the copied bitmap once its PDF has been attempted.
                            single.Close();
                        }
                    }

                }
            }
        }
    }

    //--------------------------------------------------
    // Itemer
    //--------------------------------------------------
    public class SingleBitmap
    {
        public Bitmap output_bmp;
        public string save_main_fullpath = "";


        public SingleBitmap(Bitmap src, string src_main_path)
        {
            output_bmp = new Bitmap(src);

            save_main_fullpath = src_main_path;
        }

        /// <summary>
        /// Clears the field after disposal, so a second call does nothing.
        /// </summary>
        public void Close()
        {
            if (output_bmp != null)
            {
                output_bmp.Dispose();
                output_bmp = null;
            }
        }

        public bool Save()
        {
            return false;
        }

    }
}
