/*
 * Bundles five DevExpress ComboBoxEdit references and one IValueEditor reference behind get/set
 * properties, with no logic of its own, so that callers can keep one set of editor controls
 * together and pass it around as a single object.
 */
using System.Windows.Forms;
using PELDEBEX.Library.ControlLibrary;
using DevExpress.XtraEditors;

using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace PELDEBEX.Client.Search.Main
{
    /// <summary>
    /// Nothing is created here: every property stays null until a caller assigns it, and a setter
    /// only swaps the stored reference without adding the control to a form or disposing the
    /// previous one.
    /// </summary>
    public class ControlArray
    {
        private ComboBoxEdit _GroupOperator;
        public ComboBoxEdit GroupOperator
        {
            get
            {
                return _GroupOperator;
            }
            set
            {
                _GroupOperator = value;
            }
        }

        private ComboBoxEdit _Field;
        public ComboBoxEdit Field
        {
            get
            {
                return _Field;
            }
            set
            {
                _Field = value;
            }
        }

        private ComboBoxEdit _Operator;
        public ComboBoxEdit Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                _Operator = value;
            }
        }

        /// <summary>
        /// Unlike the other five, this slot is typed by the IValueEditor interface, so it accepts
        /// any implementation rather than only a ComboBoxEdit.
        /// </summary>
        private IValueEditor _Value;
        public IValueEditor Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        private ComboBoxEdit _ValueType;
        public ComboBoxEdit ValueType
        {
            get
            {
                return _ValueType;
            }
            set
            {
                _ValueType = value;
            }
        }

        private ComboBoxEdit _ValueId;
        public ComboBoxEdit ValueId
        {
            get
            {
                return _ValueId;
            }
            set
            {
                _ValueId = value;
            }
        }
    }
}
