/*
 * Writes leveled log lines to a timestamped file in the temp folder through one lazily created
 * shared instance. Callers format a line, enqueue it and release a semaphore. A background thread
 * waits on that semaphore, writes the oldest queued line, flushes it and only then removes it. The
 * queue has its own lock, and the level comes from the log.level setting when the instance is
 * first built. ShutDown stops the writer, drains what is left, closes the file and clears the
 * instance, so the next Instance call builds a new logger with a new file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using appupdater.utility;

namespace appupdatercore.utility
{
    public class Logger
    {
        private Logger(ErrorLevel logLevel)
        {
            level = logLevel;

            string tempDir = Path.GetTempPath() + @"\appupdater\logs";

            Directory.CreateDirectory(tempDir);

            // The file is opened for appending and named LogName plus a timestamp down to
            // ten-thousandths of a second. Because hh is a 12-hour clock, 14:05:09.1234 becomes
            // 02-05-09-1234.
            file = new StreamWriter(tempDir + @"\" + LogName + "." + DateTime.Now.ToString("yyyy-MM-dd hh-mm-ss-ffff"), true);

            // The semaphore counts queued messages; its maximum is no limit on how many may wait.
            queueCount = new Semaphore(0, int.MaxValue);
            logQueue = new Queue<string>();

            logWriter = new Thread(this.DoLogging);
            // A background thread does not keep the process alive on exit.
            logWriter.IsBackground = true;
            logWriter.Start();
        }

        public bool Error(string message)
        {
            return Log(ErrorLevel.ERROR, message);
        }

        public bool Warning(string message)
        {
            return Log(ErrorLevel.WARNING, message);
        }
        public bool Info(string message)
        {
            return Log(ErrorLevel.INFO, message);
        }

        public bool Debug(string message)
        {
            return Log(ErrorLevel.DEBUG, message);
        }

        private bool Log(ErrorLevel msgLevel, string message)
        {
            lock (this)
            {
                // A message passes when its level compares at or below the configured level; while
                // ShutDown is running, every message is dropped and false is returned.
                if (msgLevel <= level
                        && !shutDownInProgress)
                {
                    string messageLog = String.Format("{0} ({1})- {2}", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), msgLevel, message);
                    lock (logQueue)
                    {
                        logQueue.Enqueue(messageLog);
                    }
                    // Each enqueued line gets one release, which keeps the semaphore count equal
                    // to the number of lines waiting to be written.
                    queueCount.Release(1);

                    return true;
                }

                return false;
            }
        }

        public void ShutDown()
        {
            shutDownInProgress = true;

            // cancel the log writing thread
            logWriter.Abort();

            // flush out log messages
            lock (logQueue)
            {
                // Lines still queued when the writer stops are written here on the calling thread;
                // if a write fails, the line goes to the console instead.
                while (logQueue.Count > 0)
                {
                    string messageLog = logQueue.Dequeue();
                    try
                    {
                        file.WriteLine(messageLog);
                        file.Flush();
                    }
                    catch (Exception)
                    {
                        Console.WriteLine(messageLog);
                    }
                }
            }

            // close the log file
            file.Close();

            // invalidate the singleton
            lock (syncRoot)
            {
                // This runs under the same lock that Instance uses to create the logger, so
                // clearing and creation cannot interleave.
                instance = null;
                file = null;
            }

            shutDownInProgress = false;
        }

        private void DoLogging()
        {
            while (!shutDownInProgress)
            {
                queueCount.WaitOne();

                string messageLog;
                lock (logQueue)
                {
                    // Peek is used rather than Dequeue, so the line stays queued while it is
                    // written; a ShutDown that stops the thread mid-write still finds the line and
                    // flushes it.
                    messageLog = logQueue.Peek();
                }

                try
                {
                    file.WriteLine(messageLog);
                    file.Flush();
                }
                catch (Exception)
                {
                    // After a failed file write the line goes to the console and is still removed
                    // from the queue below.
                    Console.WriteLine(messageLog);
                }

                lock (logQueue)
                {
                    logQueue.Dequeue();
                }
            }
        }

        private ErrorLevel level;

        /// <summary>
        /// The field is volatile so that the unlocked null check in Instance sees a fully built
        /// logger created on another thread.
        /// </summary>
        private static volatile Logger instance;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Names the log file; set before the first Instance call.
        /// </summary>
        public static string LogName { get; set; } = "appupdater";

        public static Logger Instance
        {
            get
            {
                if (instance == null)
                    lock (syncRoot)
                    {
                        // The field is checked again inside the lock because another thread may
                        // have created the instance while this one was waiting.
                        if (instance == null)
                        {
                            ErrorLevel logLevel;
                            // Matching is exact and case-sensitive, so "Info", an empty value or
                            // any other string falls through to NONE.
                            switch (P5IManager.Instance.Value("log.level"))
                            {
                                case "warning":
                                    logLevel = ErrorLevel.WARNING;
                                    break;

                                case "info":
                                    logLevel = ErrorLevel.INFO;
                                    break;

                                case "debug":
                                    logLevel = ErrorLevel.DEBUG;
                                    break;

                                case "error":
                                    logLevel = ErrorLevel.ERROR;
                                    break;

                                default:
                                    logLevel = ErrorLevel.NONE;
                                    break;
                            }

                            instance = new Logger(logLevel);
                        }
                    }

                return instance;
            }
        }

        private System.IO.StreamWriter file;
        private Semaphore queueCount;
        private Queue<string> logQueue;
        private Thread logWriter;
        private bool shutDownInProgress;
    }
}
