// Stand-in for the maker's control and form libraries (PELDEBEX.Library.ControlLibrary /
// .FormLibrary): value editors for search conditions, list items, the background worker and the
// message box.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELDEBEX.Library.ControlLibrary
{
    /// <summary>An editor for a condition's value, whatever control it is.</summary>
    public interface IValueEditor
    {
        object EditValue { get; set; }
        object Tag { get; set; }
        string Name { get; set; }
        Point Location { get; set; }
        Size Size { get; set; }
        bool Enabled { get; set; }
        event EventHandler EditValueChanged;
    }

    public class TextEditCustom : TextEdit, IValueEditor
    {
    }

    public class ComboValueEditor : ComboBoxEdit, IValueEditor
    {
        public ComboValueEditor()
        {
            Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }
    }

    public class CheckValueEditor : CheckEdit, IValueEditor
    {
    }

    public class NumberValueEditor : SpinEdit, IValueEditor
    {
    }

    /// <summary>A date editor; its value is the picked date.</summary>
    public class DateValueEditor : DateTimePicker, IValueEditor
    {
        public event EventHandler EditValueChanged;

        public DateValueEditor()
        {
            Format = DateTimePickerFormat.Short;
            ValueChanged += (sender, e) => EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public object EditValue
        {
            get { return Value.Date; }
            set { Value = value == null ? DateTime.Today : Convert.ToDateTime(value); }
        }
    }

    /// <summary>A named code of a coded field.</summary>
    public class EnumItem
    {
        public string Name { get; }
        public object Value { get; }

        public EnumItem(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A named record id.</summary>
    public class ComboItem
    {
        public string Name { get; }
        public Guid Value { get; }

        public ComboItem(string name, Guid value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace PELDEBEX.Library.FormLibrary
{
    public delegate void WorkerCompletedHandler<TResult>(object sender, bool ifSuccessful, TResult result);

    public delegate void WorkerExceptionHandler(object sender, Exception ex);

    public delegate void WorkerProgressHandler(object sender, long current, long total, string message);

    /// <summary>
    /// Runs _Run on a background thread. Run waits until the work is done; BeginRun returns at once.
    /// WorkerCompleted follows every run (not successful when it threw or was cancelled);
    /// WorkerException reports what it threw.
    /// </summary>
    public abstract class AsyncWorker<TParam, TResult>
    {
        private Thread _thread;
        private volatile bool _cancelled;

        public event WorkerCompletedHandler<TResult> WorkerCompleted;
        public event WorkerExceptionHandler WorkerException;
        public event WorkerProgressHandler WorkerProgress;

        public bool InProgress
        {
            get { return _thread != null && _thread.IsAlive; }
        }

        protected bool Cancelled
        {
            get { return _cancelled; }
        }

        protected abstract TResult _Run(TParam param);

        /// <summary>Runs the work on a background thread and returns when it has finished.</summary>
        public void Run(TParam param, bool showProgress, bool allowCancel, IWin32Window owner)
        {
            Start(param);
            while (_thread.IsAlive)
            {
                _thread.Join(20);
                Application.DoEvents();
            }
        }

        /// <summary>Starts the work on a background thread and returns at once.</summary>
        public void BeginRun(TParam param, bool showProgress, bool allowCancel, IWin32Window owner)
        {
            Start(param);
        }

        public void Cancel()
        {
            _cancelled = true;
        }

        protected void ReportProgress(long current, long total, string message)
        {
            WorkerProgress?.Invoke(this, current, total, message);
        }

        private void Start(TParam param)
        {
            _cancelled = false;
            _thread = new Thread(() => Work(param)) { IsBackground = true };
            _thread.Start();
        }

        private void Work(TParam param)
        {
            TResult result = default(TResult);
            bool ok = false;
            try
            {
                result = _Run(param);
                ok = !_cancelled;
            }
            catch (Exception ex)
            {
                WorkerException?.Invoke(this, ex);
            }
            WorkerCompleted?.Invoke(this, ok, result);
        }
    }

    /// <summary>The client's message box: a real one, unless a test asks for answers without showing.</summary>
    public static class PELDEBEXMessageBox
    {
        /// <summary>When set, each message is recorded in Shown and answered with this instead of shown.</summary>
        public static DialogResult? AutoAnswer { get; set; }

        public static List<string> Shown { get; } = new List<string>();

        public static DialogResult Show(string text, string caption)
        {
            return Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (AutoAnswer.HasValue)
            {
                Shown.Add(caption + ": " + text);
                return AutoAnswer.Value;
            }
            return owner == null ? MessageBox.Show(text, caption, buttons, icon) : MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }

    public static class Common
    {
        /// <summary>Places the form at the centre of the owner.</summary>
        public static void CenterFormStartPosition(Form form, Form owner)
        {
            if (owner == null)
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                return;
            }
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(owner.Left + (owner.Width - form.Width) / 2, owner.Top + (owner.Height - form.Height) / 2);
        }

        public static void centerFormStartPosition(Form form, Form owner)
        {
            CenterFormStartPosition(form, owner);
        }
    }
}
