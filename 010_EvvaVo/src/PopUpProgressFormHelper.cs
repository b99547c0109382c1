/*
 * Runs a function as a background task while a progress form is shown, and closes the form when
 * the task ends. The form is created and shown on the calling thread, and its Interrupt event
 * cancels the token passed to the function. Progress reports and the final close reach the form
 * through Invoke when they come from another thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace EvvaVo
{
    public class PopUpProgressFormHelper
    {
        /// <summary>
        /// func receives the token, a progress callback taking (count, total), and args. The task's
        /// result is func's return value, or default(T) when func throws, because the exception is
        /// only traced.
        /// </summary>
        public static Task<T?> ExecWithProgressForm<T>(Func<CancellationToken?, Action<int, int>?, object[]?, T?> func, params object[]? args)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            PopUpProgressForm? ppf = new PopUpProgressForm();
            if (ppf != null)
            {
                // Cancelling only signals the token; func has to check it to stop early.
                ppf.Interrupt += (sender, e) =>
                {
                    cts.Cancel();
                };
                ppf.Show();
            }
            Task<T?> task = new Task<T?>(() =>
            {
                try
                {
                    return func(cts.Token, (int count, int total) =>
                    {
                        if (ppf != null)
                        {
                            // The callback runs on the task's thread, so SetProgress is passed to
                            // the form's thread when InvokeRequired is true.
                            if (ppf.InvokeRequired)
                             {
                                 ppf.Invoke(new Action(() =>
                                 {
                                     ppf.SetProgress(count, total);
                                 }));
                             }
                             else
                             {
                                 ppf.SetProgress(count, total);
                             }
                        }
                    }, args);
                }
                catch(Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                }
                return default(T);
            });
            // Attached before Start; it runs when the task ends, whether func returned or threw,
            // and hides and disposes the form on the form's thread.
            task.ContinueWith((result) =>
            {
                if (ppf != null)
                {
                    if (ppf.InvokeRequired)
                    {
                        ppf.Invoke(new Action(() =>
                        {
                            ppf.Hide();
                            ppf.Dispose();
                        }));
                    }
                    else
                    {
                        ppf.Hide();
                        ppf.Dispose();
                    }
                    ppf = null;
                }
            });
            task.Start();
            return task;
        }
    }
}
