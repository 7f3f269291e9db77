/*
 * Builds and edits a tree of search conditions as rows of DevExpress editors on a scrollable
 * panel, and draws gray connector lines from each group to its children. The layout is rebuilt
 * lazily: a structural edit sets a flag and invalidates the panel, and the next Paint disposes
 * every editor, puts each group's leaf conditions before its nested groups, lays out one row per
 * condition and loads the tree's values into the new editors. Each editor carries its Condition in
 * Tag, so the shared handlers find both the condition and its ControlArray from the sender. While
 * ready is false the handlers only rebuild dependent lists and editors; once ready they also write
 * the choice into the Condition and raise ValueChanged.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.ControlLibrary;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Email;
using System.Drawing;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Framework.Business;

namespace PELDEBEX.Client.Search.Main
{
    public partial class CtrlQuery : XtraUserControl
    {
        /// <summary>
        /// Top-left of the query-kind row; the root condition's row starts one line lower at
        /// OriginOperator.
        /// </summary>
        private static readonly Point OriginCondition = new Point(24, 24);
        private static readonly Point OriginOperator = new Point(24, 60);
        private static readonly Size ComboSmall = new Size(100, 20);
        private static readonly Size ComboMedium = new Size(120, 20);
        private static readonly Size ComboNormal = new Size(120, 20);
        private static readonly Size ComboLarge = new Size(150, 20);
        /// <summary>
        /// Horizontal gap in pixels between neighbouring editors and links within one row.
        /// </summary>
        private static readonly int Spacing = 16;
        private static readonly Size ComboWidth = new Size(120, 20);
        private static readonly Size TextWidth = new Size(150, 20);
        private static readonly Size SmallWidth = new Size(60, 20);

        private static readonly Brush BrushGray = Brushes.Gray;
        /// <summary>
        /// Draws the connector lines in PaintGroupCondition; it is static, so every instance shares
        /// it.
        /// </summary>
        private static readonly Pen PenGray = new Pen(BrushGray, 1);


        /// <summary>
        /// Raised after a user edit has changed the Condition tree or its type, and only when ready
        /// is true, so rebuilding the editors never raises it.
        /// </summary>
        public event EventHandler<EventArgs> ValueChanged;

        /// <summary>
        /// Root of the condition tree being edited; handlers and the remove/add links change it in
        /// place. It must be set before the panel first paints, because the first Paint rebuilds
        /// from it.
        /// </summary>
        public Condition Condition { get; set; }

        /// <summary>
        /// Reads and writes the root condition's Type, so it needs Condition to be non-null.
        /// </summary>
        public ResultType Type { get { return Condition.Type; } private set { Condition.Type = value; } }

        /// <summary>
        /// Used only to measure label and link text so that the following control can be placed
        /// right after it.
        /// </summary>
        private Graphics Graphics;
        /// <summary>
        /// When true, the next Paint rebuilds all editors from Condition before drawing; it starts
        /// true so the first paint builds the layout.
        /// </summary>
        private bool refresh = true;
        /// <summary>
        /// False while editors are being built and filled, so selection events raised by that code
        /// do not write into the conditions or raise ValueChanged.
        /// </summary>
        private bool ready = false;
        /// <summary>
        /// Top-left position of each condition's row, filled by CreateComposition and read by
        /// PaintGroupCondition for the connector lines.
        /// </summary>
        private Dictionary<Condition, Point> points = new Dictionary<Condition, Point>();
        /// <summary>
        /// Editors that belong to each condition, used by the handlers, QueryToControls and the
        /// type change to reach a row from its Condition.
        /// </summary>
        private Dictionary<Condition, ControlArray> controls = new Dictionary<Condition, ControlArray>();

        /// <summary>
        /// Query-kind selector; its choice sets Type, and through it the field lists of every
        /// regular row.
        /// </summary>
        private ComboBoxEdit TypeCombo;

        /// <summary>
        /// Builds no condition rows here; they appear on the first Paint of the panel, once
        /// Condition has been assigned.
        /// </summary>
        public CtrlQuery()
        {
            InitializeComponent();
            refresh = true;
            CreateContent();
            CreateScrollableControl();
        }

        /// <summary>
        /// Resets both maps and creates the measuring Graphics; it runs once, from the constructor.
        /// </summary>
        private void CreateContent()
        {
            SuspendLayout();

            points = new Dictionary<Condition, Point>();
            controls = new Dictionary<Condition, ControlArray>();

            Graphics = CreateGraphics();

            ResumeLayout();
            PerformLayout();
        }

        private void CreateScrollableControl()
        {
            // All layout work is driven from the panel's Paint, so rows are built only when the
            // panel actually paints.
            scrollableControl.Paint += ScrollableControlPaint;
        }

        /// <summary>
        /// Rebuilds first if a structural change is pending, then clears the surface and draws the
        /// connector lines for the whole tree.
        /// </summary>
        private void ScrollableControlPaint(object sender, PaintEventArgs e)
        {
            if (refresh)
            {
                // The flag is cleared before the rebuild, so a structural change made during the
                // rebuild asks for a further one.
                refresh = false;
                RefreshContent();
            }

            // Lines are drawn only after a full rebuild, because PaintGroupCondition looks up
            // every condition in points and would miss any rows not yet created.
            if (ready)
            {
                e.Graphics.Clear(Color.White);
                PaintGroupCondition(e.Graphics, Condition);
            }
        }

        /// <summary>
        /// Recreates every row for the current tree. The order matters: the tree is reordered
        /// before layout, the type row and condition rows must exist before QueryToControls looks
        /// them up in controls, and ready goes true only after values are loaded.
        /// </summary>
        private void RefreshContent()
        {
            ready = false;
            points.Clear();
            controls.Clear();

            // The old editors and labels are disposed once they are taken off the panel.
            Control[] oldControls = scrollableControl.Controls.Cast<Control>().ToArray();
            scrollableControl.Controls.Clear();
            foreach (Control oldControl in oldControls)
                oldControl.Dispose();

            // Reordering changes the order of children in the Condition tree itself, not only on
            // screen.
            RecursiveCorrectFirstInChainCondition();

            // A new TypeCombo replaces the old one, which was disposed with the other panel
            // controls.
            CreateType(OriginCondition);
            CreateComposition(Condition, OriginOperator);
            QueryToControls();

            ready = true;
        }

        /// <summary>
        /// Walks every group with a stack and splits its children into leaves and nested groups,
        /// keeping the order within each part, then puts the leaves back first. For example,
        /// children [G1, A, G2, B] become [A, B, G1, G2].
        /// </summary>
        private void RecursiveCorrectFirstInChainCondition()
        {
            Stack<Condition> stack = new Stack<Condition>();
            stack.Push(Condition);
            while (stack.Count > 0)
            {
                Condition top = stack.Pop();
                if (top.IsGroupCondition)
                {
                    List<Condition> first = new List<Condition>();
                    List<Condition> last = new List<Condition>();
                    foreach (Condition condition in top.GroupConditions)
                    {
                        if (condition.IsGroupCondition)
                        {
                            last.Add(condition);
                            // Nested groups are pushed so that their own children are reordered as
                            // well.
                            stack.Push(condition);
                        }
                        else
                        {
                            first.Add(condition);
                        }
                    }
                    // The list is cleared and refilled in place, so any other holder of this same
                    // list sees the new order.
                    top.GroupConditions.Clear();
                    foreach (Condition condition in first)
                    {
                        top.GroupConditions.Add(condition);
                    }
                    foreach (Condition condition in last)
                    {
                        top.GroupConditions.Add(condition);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the label and combo for the query kind at the given point; the combo sits 8 px
        /// right of the measured label text.
        /// </summary>
        private void CreateType(Point point)
        {
            Label lblTipoDeConsulta = new Label { Text = LanguageService.GetString(StringEnum.lblQueryKindText), AutoSize = true };
            Size labelSize = Graphics.MeasureString(lblTipoDeConsulta.Text, lblTipoDeConsulta.Font).ToSize();
            // The label is shifted 3 px down from the combo's top to line up with the text inside
            // the 20-px-high combo.
            lblTipoDeConsulta.Location = new Point(point.X, point.Y + 3);
            scrollableControl.Controls.Add(lblTipoDeConsulta);
            TypeCombo = new ComboBoxEdit { Name = StringEnum.cmbTipoConsulta, Size = ComboSmall, Location = new Point(lblTipoDeConsulta.Left + labelSize.Width + 8, point.Y) };
            TypeCombo.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            TypeCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            foreach (ResultType type in Enum.GetValues(typeof (ResultType)))
            {
                // Scan is not offered as a query kind in this list.
                if (type != ResultType.Scan)
                {
                    TypeCombo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(type));
                }
            }

            // The selection is set before the handler is attached, so building this combo raises
            // no type change.
            TypeCombo.SelectedItem = Entity.GetResultTypePluralNameLower(Type);
            TypeCombo.SelectedValueChanged += TypeCombo_SelectedValueChanged;

            scrollableControl.Controls.Add(TypeCombo);
        }

        /// <summary>
        /// Lays out a condition and, for a group, all its children, one row 36 px below the
        /// previous one and indented 24 px per level. It returns the position of the last row it
        /// placed, so the next sibling goes below a nested group's whole subtree. For example, root
        /// at (24,60) with children [A, G[B, C], D]: A at (48,96), G at (48,132), B at (72,168), C
        /// at (72,204), D at (48,240).
        /// </summary>
        private Point CreateComposition(Condition cnd, Point point)
        {
            Point point2 = new Point(point.X, point.Y);

            if (cnd.IsGroupCondition == false)
            {
                // FullText leaves get the relation-based row (field, value type, item); every
                // other operator gets the field, operator and value row.
                if (cnd.Operator != RelationalOperator.FullText)
                {
                    CreateCondition(cnd, point2);
                }
                else
                {
                    CreateConditionSimple(cnd, point2);
                }

                points.Add(cnd, point2);

                // A leaf takes only one row, so its own position is the last row placed.
                return point;
            }

            CreateGroupCondition(cnd, point2);

            points.Add(cnd, point2);

            // Children are indented 24 px, which leaves room for the 12-px connector drawn in
            // PaintGroupCondition.
            int x = point2.X + 24;

            foreach (Condition item in cnd.GroupConditions)
            {
                point2.Y += 36;
                // Only the returned Y is carried forward; X is reset to the child indent for each
                // sibling.
                point2 = CreateComposition(item, new Point(x, point2.Y));
            }

            return point2;
        }

        /// <summary>
        /// Builds a regular row: field combo, operator combo, value editor and a remove link. The
        /// operator combo becomes usable once a field is chosen (PopulateOperators), and the value
        /// editor once an operator is chosen (Operador_SelectedIndexChanged).
        /// </summary>
        private void CreateCondition(Condition cond, Point point)
        {
            ControlArray cntrl = new ControlArray();

            // Every editor stores the condition in Tag, which is how the shared handlers find the
            // condition behind a sender.
            ComboBoxEdit combo1 = new ComboBoxEdit { Name = StringEnum.cmbCriterioCampo, Tag = cond, Size = ComboMedium, Location = new Point(point.X, point.Y) };
            combo1.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            combo1.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            PopulateFields(combo1, Type);
            combo1.SelectedValueChanged += CriterioCampo_SelectedValueChanged;
            scrollableControl.Controls.Add(combo1);
            cntrl.Field = combo1;

            ComboBoxEdit combo2 = new ComboBoxEdit { Name = StringEnum.cmbOperador, Tag = cond, Size = ComboNormal, Location = new Point(combo1.Right + Spacing, point.Y) };
            combo2.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            combo2.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            combo2.SelectedIndexChanged += Operador_SelectedIndexChanged;
            combo2.Enabled = false;
            scrollableControl.Controls.Add(combo2);
            cntrl.Operator = combo2;

            // This starting text editor is swapped by ChangeControl for an editor that fits the
            // chosen field's type.
            TextEditCustom text = new TextEditCustom { Name = StringEnum.txtBoxCriterioValor, Tag = cond, Size = TextWidth, Location = new Point(combo2.Right + Spacing, point.Y) };
            text.EditValueChanged += CriterioValor_EditValueChanged;
            text.Enabled = false;
            scrollableControl.Controls.Add(text);
            cntrl.Value = text;

            HyperLinkEdit link = new HyperLinkEdit { Tag = cond };
            link.AutoSizeInLayoutControl = true;
            link.BorderStyle = BorderStyles.NoBorder;
            link.Text = LanguageService.GetString(StringEnum.lnkBorrarCriterio);
            Size size = Graphics.MeasureString(link.Text, link.Font).ToSize();
            link.Size = size;
            // Links sit 1 px lower than the editors so their text lines up with the editor text.
            link.Location = new Point(text.Right + Spacing, point.Y + 1);
            link.OpenLink += LinkBorrarCriterio_OpenLink;
            scrollableControl.Controls.Add(link);

            // Only Field, Operator and Value are set for this row; a non-null Operator is how
            // TypeCombo_SelectedValueChanged tells this kind of row from a FullText row.
            controls.Add(cond, cntrl);
        }

        /// <summary>
        /// Builds a FullText row: relation-field combo, a value-type combo and a combo of items of
        /// that type, plus a remove link. Each combo is enabled only once the one before it has a
        /// choice, through PopulateValueTypes and PopulateValueIds.
        /// </summary>
        private void CreateConditionSimple(Condition cond, Point point)
        {
            ControlArray cntrl = new ControlArray();

            ComboBoxEdit comboField = new ComboBoxEdit { Name = StringEnum.cmbCriterioCampo, Tag = cond, Size = ComboMedium, Location = new Point(point.X, point.Y) };
            comboField.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            comboField.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            PopulateRelationFields(comboField);
            comboField.SelectedValueChanged += CriterioCampoSimple_SelectedValueChanged;
            scrollableControl.Controls.Add(comboField);
            cntrl.Field = comboField;

            ComboBoxEdit comboValueType = new ComboBoxEdit { Name = StringEnum.cmbOperador, Tag = cond, Size = ComboNormal, Location = new Point(comboField.Right + Spacing, point.Y) };
            comboValueType.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            comboValueType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            comboValueType.SelectedValueChanged += ValueType_SelectedValueChanged;
            comboValueType.Enabled = false;
            scrollableControl.Controls.Add(comboValueType);
            // This row sets ValueType and ValueId instead of Operator and Value, so its Operator
            // entry stays null.
            cntrl.ValueType = comboValueType;

            ComboBoxEdit comboValueId = new ComboBoxEdit { Name = StringEnum.cmbCriterioValor, Tag = cond, Size = ComboLarge, Location = new Point(comboValueType.Right + Spacing, point.Y) };
            comboValueId.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            comboValueId.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            comboValueId.SelectedIndex = -1;
            comboValueId.SelectedValueChanged += CriterioValueId_SelectedValueChanged;
            comboValueId.Enabled = false;
            scrollableControl.Controls.Add(comboValueId);
            cntrl.ValueId = comboValueId;

            HyperLinkEdit link = new HyperLinkEdit { Tag = cond };
            link.AutoSizeInLayoutControl = true;
            link.BorderStyle = BorderStyles.NoBorder;
            link.Text = LanguageService.GetString(StringEnum.lnkBorrarCriterio);
            Size size = Graphics.MeasureString(link.Text, link.Font).ToSize();
            link.Size = size;
            link.Location = new Point(comboValueId.Right + Spacing, point.Y + 1);
            link.OpenLink += LinkBorrarCriterio_OpenLink;
            scrollableControl.Controls.Add(link);

            controls.Add(cond, cntrl);
        }

        /// <summary>
        /// Builds a group row: a label, the group operator combo, a second label, and three links
        /// that add a regular condition, a FullText condition or a nested group. Group rows have no
        /// remove link; a group goes away only when removing a child leaves it with one child or
        /// none.
        /// </summary>
        private void CreateGroupCondition(Condition cond, Point point)
        {
            ControlArray cntrl = new ControlArray();

            Label label = new Label();
            label.Text = LanguageService.GetString(StringEnum.lblGroupOperatorText);
            label.AutoSize = true;
            Size sizeLabel = Graphics.MeasureString(label.Text, label.Font).ToSize();
            label.Location = new Point(point.X, point.Y + 3);
            scrollableControl.Controls.Add(label);

            ComboBoxEdit combo = new ComboBoxEdit { Name = StringEnum.cmbOperador, Tag = cond, Size = SmallWidth, Location = new Point(label.Left + sizeLabel.Width + 8, point.Y) };
            combo.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            combo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Every BinaryOperator value is listed, in enum order.
            foreach (BinaryOperator oper in Enum.GetValues(typeof(BinaryOperator)))
            {
                combo.Properties.Items.Add(IndexLib.GetBinaryOperatorName(oper));
            }
            // The first operator is preselected before the handler is attached; QueryToControls
            // later selects the group's real operator.
            combo.SelectedItem = combo.Properties.Items[0];
            combo.SelectedIndexChanged += Operador_SelectedIndexChanged;
            scrollableControl.Controls.Add(combo);
            cntrl.GroupOperator = combo;

            Label label2 = new Label();
            label2.Text = LanguageService.GetString(StringEnum.lblRelationalOperatorText);
            label2.AutoSize = true;
            Size sizeLabel2 = Graphics.MeasureString(label2.Text, label2.Font).ToSize();
            label2.Location = new Point(combo.Right + 5, point.Y + 3);
            scrollableControl.Controls.Add(label2);

            HyperLinkEdit link = new HyperLinkEdit { Tag = cond };
            link.AutoSizeInLayoutControl = true;
            link.BorderStyle = BorderStyles.NoBorder;
            link.Text = LanguageService.GetString(StringEnum.lnkCriterioAcompOperador);
            Size size = Graphics.MeasureString(link.Text, link.Font).ToSize();
            link.Size = size;
            link.Location = new Point(label2.Left + sizeLabel2.Width + Spacing, point.Y + 1);
            link.Click += LinkAddCondition_Click;
            scrollableControl.Controls.Add(link);

            HyperLinkEdit link2 = new HyperLinkEdit { Tag = cond };
            link2.AutoSizeInLayoutControl = true;
            link2.BorderStyle = BorderStyles.NoBorder;
            link2.Text = LanguageService.GetString(StringEnum.lnkCriterioCampoValorId);
            Size size2 = Graphics.MeasureString(link2.Text, link2.Font).ToSize();
            // The last two links get 10 px extra over the measured text width.
            size2.Width += 10;
            link2.Size = size2;
            link2.Location = new Point(link.Right + Spacing, point.Y + 1);
            link2.Click += LinkAddConditionSimple_Click;
            scrollableControl.Controls.Add(link2);

            HyperLinkEdit link3 = new HyperLinkEdit { Tag = cond };
            link3.AutoSizeInLayoutControl = true;
            link3.BorderStyle = BorderStyles.NoBorder;
            link3.Text = LanguageService.GetString(StringEnum.lnkCriterioGrupo);
            Size size3 = Graphics.MeasureString(link3.Text, link3.Font).ToSize();
            size3.Width += 10;
            link3.Size = size3;
            link3.Location = new Point(link2.Right + Spacing, point.Y + 1);
            link3.Click += LinkAddGroupCondition_Click;
            scrollableControl.Controls.Add(link3);

            // Only GroupOperator is set in this row's ControlArray, so the type change skips group
            // rows because their Field is null.
            controls.Add(cond, cntrl);
        }

        /// <summary>
        /// Draws the gray connectors for a group and, by recursion, for all nested groups; leaves
        /// and empty groups draw nothing. Stored row positions are shifted by the scroll offsets
        /// before drawing.
        /// </summary>
        private void PaintGroupCondition(Graphics graphics, Condition condition)
        {
            Point point = points[condition];

            point.X -= scrollableControl.HorizontalScroll.Value;
            point.Y -= scrollableControl.VerticalScroll.Value;

            if (condition.IsGroupCondition && condition.GroupConditions.Count != 0)
            {
                Condition lastCondition = condition.GroupConditions[condition.GroupConditions.Count - 1];
                graphics.DrawLine(PenGray, new Point(point.X + 12, point.Y + 20), new Point(point.X + 12, points[lastCondition].Y - scrollableControl.VerticalScroll.Value + 10));

                foreach (Condition value in condition.GroupConditions)
                {
                    // Horizontal branch from the vertical line to the child's left edge at the
                    // child's row middle, for example from (36,106) to (48,106) for a child at
                    // (48,96).
                    graphics.DrawLine(PenGray, new Point(point.X + 12, points[value].Y - scrollableControl.VerticalScroll.Value + 10), new Point(points[value].X - scrollableControl.HorizontalScroll.Value, points[value].Y - scrollableControl.VerticalScroll.Value + 10));
                    PaintGroupCondition(graphics, value);
                }
            }
        }

        /// <summary>
        /// Searches the tree from the root with a stack and returns the first group whose child
        /// list contains the condition. It returns null for the root itself and for a condition
        /// that is no longer in the tree, which the removal loop uses to stop.
        /// </summary>
        private Condition GetParentCondition(Condition child)
        {
            Condition parentCondition = null;
            Stack<Condition> stack = new Stack<Condition>();
            stack.Push(Condition);
            while (stack.Count != 0)
            {
                Condition top = stack.Pop();
                if (top.GroupConditions.Contains(child))
                {
                    parentCondition = top;
                    break;
                }
                foreach (Condition item in top.GroupConditions)
                {
                    if (item.IsGroupCondition)
                        stack.Push(item);
                }
            }
            return parentCondition;
        }

        /// <summary>
        /// Copies the Condition tree into freshly built editors while ready is false. Setting a
        /// selection here still runs the handlers, which rebuild the dependent lists and editors
        /// without writing back into the conditions.
        /// </summary>
        private void QueryToControls()
        {
            TypeCombo.SelectedItem = Entity.GetResultTypePluralNameLower(Type);
            Stack<Condition> stack = new Stack<Condition>();
            stack.Push(Condition);
            while (stack.Count != 0)
            {
                Condition top = stack.Pop();
                // Every condition in the tree has a row, because RefreshContent ran
                // CreateComposition over the same tree just before.
                ControlArray ctrl = controls[top];
                if (top.IsGroupCondition)
                {
                    ctrl.GroupOperator.SelectedItem = IndexLib.GetBinaryOperatorName(top.GroupOperator);
                    foreach (Condition cond in top.GroupConditions)
                    {
                        stack.Push(cond);
                    }
                }
                else
                {
                    if (top.Operator != RelationalOperator.FullText)
                    {
                        // The field is selected first, so its handler puts in the value editor and
                        // operator list that fit that field before the value and operator are set
                        // below.
                        if (top.Field != null)
                        {
                            foreach (FieldNameCaption item in ctrl.Field.Properties.Items)
                            {
                                if (item.Field == top.Field)
                                {
                                    // Items are matched by field name; when nothing matches, the
                                    // combo keeps the empty selection that PopulateFields left.
                                    ctrl.Field.SelectedItem = item;
                                }
                            }
                        }
                        else
                        {
                            ctrl.Field.SelectedItem = null;
                        }

                        if (top.Value != null)
                        {
                            // The field type decides how the stored value is turned into what the
                            // editor shows.
                            switch (IndexLib.GetFieldType(Type, top.Field))
                            {
                                case FieldType.String:
                                case FieldType.Int:
                                case FieldType.Long:
                                case FieldType.Decimal:
                                case FieldType.Rf:
                                case FieldType.File:
                                case FieldType.Error:
                                case FieldType.Exception:
                                case FieldType.Text:
                                    ctrl.Value.EditValue = top.Value; break;

                                case FieldType.Date:
                                // Date and time values are shown in local time; the cast throws if
                                // the stored value is not a DateTime.
                                case FieldType.Time: ctrl.Value.EditValue = ((DateTime)top.Value).ToLocalTime(); break;

                                case FieldType.ContentManagerId:
                                case FieldType.Contantzerflo:
                                case FieldType.DepartmentId:
                                case FieldType.FileId:
                                case FieldType.Id:
                                case FieldType.InventarioId:
                                case FieldType.ModelId:
                                case FieldType.ModuleId:
                                case FieldType.NavigationId:
                                case FieldType.RelationId:
                                case FieldType.RoleId:
                                case FieldType.ScopeId:
                                case FieldType.ThreadId:
                                case FieldType.TimeZoneGuid:
                                case FieldType.UserId:
                                case FieldType.WarrantyCode:
                                case FieldType.Guid:
                                case FieldType.Direccion:
                                case FieldType.ContactType:
                                case FieldType.Agent:
                                case FieldType.Estado:
                                    // Id-like values are matched against the editor's items by
                                    // parsing the stored value's text as a Guid; Guid.Parse throws
                                    // if that text is not a GUID, and an id with no matching item
                                    // clears the editor.
                                    bool found = false;
                                    foreach (ComboItem item in ((ComboBoxEdit)ctrl.Value).Properties.Items)
                                    {
                                        if (item.Value == Guid.Parse(top.Value.ToString()))
                                        {
                                            ctrl.Value.EditValue = item;
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                        ctrl.Value.EditValue = null;
                                    break;
                                // Enum-valued fields are parsed back from the stored value's text
                                // into the matching enum type.
                                case FieldType.PhoneStatus: ctrl.Value.EditValue = EquatableUtils.ParseEnum<PELDEBEX.ServerCluster.Module.PhoneStatus>(top.Value.ToString()); break;
                                case FieldType.Importance: ctrl.Value.EditValue = EquatableUtils.ParseEnum<PELDEBEX.ServerCluster.Email.Importance>(top.Value.ToString()); break;
                                case FieldType.CalendarType: ctrl.Value.EditValue = EquatableUtils.ParseEnum<PELDEBEX.ServerCluster.Calendar.CalendarType>(top.Value.ToString()); break;
                                case FieldType.ItemDirection: ctrl.Value.EditValue = EquatableUtils.ParseEnum<ItemDirection>(top.Value.ToString()); break;
                                case FieldType.MeetingStatus: ctrl.Value.EditValue = EquatableUtils.ParseEnum<PELDEBEX.ServerCluster.Calendar.MeetingStatus>(top.Value.ToString()); break;
                                case FieldType.ScanType: ctrl.Value.EditValue = EquatableUtils.ParseEnum<PELDEBEX.ServerCluster.Scan.ScanType>(top.Value.ToString()); break;
                                case FieldType.InvoiceType: ctrl.Value.EditValue = EquatableUtils.ParseEnum<PELDEBEX.ServerCluster.Module.InvoiceType>(top.Value.ToString()); break;
                                case FieldType.EntityType: ctrl.Value.EditValue = EquatableUtils.ParseEnum<EntityType>(top.Value.ToString()); break;

                                default: ctrl.Value.EditValue = top.Value; break;
                            }
                        }
                        else
                        {
                            ctrl.Value.EditValue = null;
                        }

                        // The operator is set last; its handler then enables the value editor
                        // because an item is selected.
                        ctrl.Operator.SelectedItem = IndexLib.GetRelationalOperatorName(top.Operator);
                    }
                    else // RelationalOperator.FullText
                    {
                        // Selecting the relation field fills the value-type list, and selecting
                        // the value type then fills the item list, so these two lines must run in
                        // this order before the item is matched.
                        ctrl.Field.SelectedItem = top.Field;
                        // A condition whose ValueType is Null has no value type chosen, so the
                        // combo is left empty.
                        ctrl.ValueType.SelectedItem = top.ValueType == ResultType.Null ? null : Entity.GetResultTypePluralNameLower(top.ValueType);
                        if (top.ValueType == ResultType.SentConversationDetail)
                        {
                            // Roster items are matched by Id only; entity items below must also
                            // match the entity type that GetEntityType maps the value type to.
                            foreach (RosterListView rosterItem in ctrl.ValueId.Properties.Items)
                            {
                                if (rosterItem.Id == top.ValueId)
                                {
                                    ctrl.ValueId.SelectedItem = rosterItem;
                                }
                            }
                        }
                        else
                        {
                            foreach (IEntityItem item in ctrl.ValueId.Properties.Items)
                            {
                                if (item.EntityType == GetEntityType(top.ValueType) && item.Id == top.ValueId)
                                {
                                    ctrl.ValueId.SelectedItem = item;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changing the query kind clears every row's field choice, because field lists depend on
        /// the kind. Regular rows get the new kind's fields and FullText rows get their relation
        /// fields again, and calling the row handlers directly carries the cleared field through to
        /// the operator, value-type and item controls.
        /// </summary>
        private void TypeCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;

            ResultType tipoConsulta = Entity.GetResultType((string)combo.SelectedItem);

            // When not ready, only the rows are refreshed and the stored Type stays as it is.
            if(ready)
            {
                Type = tipoConsulta;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }

            foreach (ControlArray ctrl in controls.Values)
            {
                // Group rows have no Field combo and are skipped.
                if (ctrl.Field != null)
                {
                    if (ctrl.Operator != null)
                    {
                        PopulateFields(ctrl.Field, Type);
                        CriterioCampo_SelectedValueChanged(ctrl.Field, null);
                    }
                    else
                    {
                        PopulateRelationFields(ctrl.Field);
                        CriterioCampoSimple_SelectedValueChanged(ctrl.Field, null);
                        ValueType_SelectedValueChanged(ctrl.ValueType, null);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the chosen field when ready, then always replaces the value editor with one
        /// fitting the field and refills the operator list. ChangeControl must run first, because
        /// PopulateOperators reads the new editor from controls[cond].
        /// </summary>
        private void CriterioCampo_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;
            Condition cond = (Condition)combo.Tag;
            // The selection is null after the list is cleared, so the field becomes null and the
            // operator combo is disabled.
            FieldNameCaption pair = (FieldNameCaption)combo.SelectedItem;

            if(ready)
            {
                cond.Field = pair?.Field;
                cond.Type = Type;
            }

            // The lookup uses cond.Type, which is only updated above when ready; during a rebuild
            // it is the type already stored on the condition.
            ChangeControl(controls[cond].Value, cond.Type, pair?.Field);
            PopulateOperators(pair, controls[cond].Operator, controls[cond].Value);

            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stores the chosen relation field when ready and refills the value types for it, which
        /// also clears and disables the item combo through its own handler chain.
        /// </summary>
        private void CriterioCampoSimple_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;
            Condition cond = (Condition)combo.Tag;
            string value = (string)combo.SelectedItem;

            if (ready)
            {
                cond.Field = value;
                cond.Type = Type;
                // The value lists are refilled with nothing chosen, so the old item goes too.
                cond.ValueId = Guid.Empty;
            }

            PopulateValueTypes(value, controls[cond].ValueType);

            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stores the chosen value type when ready and loads the items of that type into the item
        /// combo.
        /// </summary>
        private void ValueType_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;
            Condition cond = (Condition)combo.Tag;
            string value = (string)combo.SelectedItem;

            if(ready)
            {
                // A null selection is passed to Entity.GetResultType as it is.
                cond.ValueType = Entity.GetResultType(value);
                cond.Type = Type;
                // The item list is refilled with nothing chosen, so the old item goes too.
                cond.ValueId = Guid.Empty;
            }

            PopulateValueIds(value, controls[cond].ValueId);

            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stores the Id of the chosen item, which is either an entity item or a roster; any other
        /// selection, such as none, leaves ValueId unchanged.
        /// </summary>
        private void CriterioValueId_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;
            Condition cond = (Condition)combo.Tag;

            if(ready)
            {
                if (combo.SelectedItem is IEntityItem item)
                {
                    cond.ValueId = item.Id;
                }
                else if (combo.SelectedItem is RosterListView rosterItem)
                {
                    cond.ValueId = rosterItem.Id;
                }
            }

            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns the editor's value into what the condition stores: the inner Value of an EnumItem
        /// or ComboItem, otherwise the edit value itself. The exact type is compared, so subclasses
        /// of these two fall to the last branch.
        /// </summary>
        private void CriterioValor_EditValueChanged(object sender, EventArgs e)
        {
            IValueEditor texto = (IValueEditor)sender;
            Condition cond = (Condition)texto.Tag;

            if(ready)
            {
                if (texto.EditValue == null)
                {
                    cond.Value = null;
                }
                else if (texto.EditValue.GetType() == typeof(EnumItem))
                {
                    cond.Value = ((EnumItem)texto.EditValue).Value;
                }
                else if (texto.EditValue.GetType() == typeof(ComboItem))
                {
                    cond.Value = ((ComboItem)texto.EditValue).Value;
                }
                else
                {
                    cond.Value = texto.EditValue;
                }
            }

            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shared by group operator combos and regular operator combos; IsGroupCondition decides
        /// whether the choice is a binary or a relational operator.
        /// </summary>
        private void Operador_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;
            Condition cond = (Condition)combo.Tag;

            if(ready)
            {
                if (cond.IsGroupCondition)
                {
                    cond.GroupOperator = IndexLib.GetBinaryOperatorEnum((string)combo.SelectedItem);
                }
                else
                {
                    cond.Operator = IndexLib.GetRelationalOperatorEnum((string)combo.SelectedItem);
                }
            }

            if (cond.IsGroupCondition == false)
            {
                // The value editor of a regular row is enabled exactly when an operator is
                // selected, and disabled again when the operator list is cleared.
                controls[cond].Value.Enabled = combo.SelectedIndex != -1;
            }

            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds an empty regular condition of the current type to the group and schedules a rebuild
        /// on the next paint.
        /// </summary>
        private void LinkAddCondition_Click(object sender, EventArgs e)
        {
            Condition parent = (Condition)((HyperLinkEdit)sender).Tag;
            Condition condition = new Condition { Type = this.Type, IsGroupCondition = false };
            parent.GroupConditions.Add(condition);
            refresh = true;
            scrollableControl.Invalidate();
            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds a FullText condition with no item chosen (Guid.Empty), which CreateComposition lays
        /// out as a relation row.
        /// </summary>
        private void LinkAddConditionSimple_Click(object sender, EventArgs e)
        {
            Condition parent = (Condition)((HyperLinkEdit)sender).Tag;
            Condition condition = new Condition { Type = Type, IsGroupCondition = false, Operator = RelationalOperator.FullText, ValueId = Guid.Empty };
            parent.GroupConditions.Add(condition);
            refresh = true;
            scrollableControl.Invalidate();
            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds a nested group that starts with two empty regular conditions, so it has rows to
        /// edit right away.
        /// </summary>
        private void LinkAddGroupCondition_Click(object sender, EventArgs e)
        {
            Condition parent = (Condition)((HyperLinkEdit)sender).Tag;
            Condition condition = new Condition
            {
                IsGroupCondition = true,
                GroupConditions = new List<Condition>
                {
                    new Condition { IsGroupCondition = false },
                    new Condition { IsGroupCondition = false }
                }
            };
            parent.GroupConditions.Add(condition);
            refresh = true;
            scrollableControl.Invalidate();
            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the condition from its group, then walks upward to collapse groups left too
        /// small: an empty group is removed and the walk continues with its parent, and a group
        /// left with one child is replaced by that child, added at the end of the grandparent. The
        /// walk stops at the root, which is never removed, or at a group with two or more children.
        /// </summary>
        private void LinkBorrarCriterio_OpenLink(object sender, OpenLinkEventArgs e)
        {
            // Marking the event handled stops the hyperlink's default open-link action.
            e.Handled = true;
            Condition child = (Condition)((HyperLinkEdit)sender).Tag;
            Condition parent = GetParentCondition(child);
            parent.GroupConditions.Remove(child);
            while (true)
            {
                Condition grandParent = GetParentCondition(parent);
                if (grandParent == null)
                {
                    break;
                }
                else if (parent.GroupConditions.Count == 0)
                {
                    grandParent.GroupConditions.Remove(parent);
                    parent = grandParent;
                }
                else if (parent.GroupConditions.Count == 1)
                {
                    grandParent.GroupConditions.Remove(parent);
                    // The removed group is no longer in the tree, so the next GetParentCondition
                    // call returns null and ends the loop. For example, root[A, G[B, C]] after
                    // removing B becomes root[A, C].
                    grandParent.GroupConditions.Add(parent.GroupConditions[0]);
                }
                else
                {
                    break;
                }
            }
            refresh = true;
            scrollableControl.Invalidate();
            if (ready)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Funciones auxiliares

        /// <summary>
        /// Maps a value type to the entity type used to load and match items; Account, and any type
        /// not listed, maps to Account.
        /// </summary>
        private EntityType GetEntityType(ResultType type)
        {
            switch (type)
            {
                case ResultType.Account: return EntityType.Account;
                case ResultType.Contact: return EntityType.Contact;
                case ResultType.SentConversation: return EntityType.User;
                case ResultType.Conversation: return EntityType.Group;
                default: return EntityType.Account;
            }
        }

        /// <summary>
        /// Offers the two relation fields of a FullText row and leaves nothing selected.
        /// </summary>
        private void PopulateRelationFields(ComboBoxEdit combo)
        {
            combo.Properties.Items.Clear();
            combo.Properties.Items.Add(StringEnum.ParentRosterId);
            combo.Properties.Items.Add(StringEnum.ParentId);
            combo.SelectedIndex = -1;
        }

        /// <summary>
        /// Lists the searchable fields of the type with captions looked up from a key built from a
        /// fixed prefix, the type and the field; fields whose caption is null are left out. The
        /// list ends with nothing selected.
        /// </summary>
        private void PopulateFields(ComboBoxEdit combo, ResultType type)
        {
            combo.Properties.Items.Clear();
            IList<string> fields = IndexLib.GetSearchFields(type).ToList();
            // ClientId is offered for client searches only when the global setting allows it.
            if (type == ResultType.Client && Global.Global.SearchShowClientIdField)
                fields.Add(StringEnum.ClientId);
            foreach (string value in fields)
            {
                string c = LanguageService.GetString(String.Format(StringEnum.fld + StringEnum.Underscore + StringEnum.HavePrefix + "{0}_{1}", type, value));
                FieldNameCaption pair = new FieldNameCaption(type, value, c);
                if(pair.Caption != null)
                    combo.Properties.Items.Add(pair);
            }
            combo.SelectedIndex = -1;
        }

        /// <summary>
        /// Replaces a row's value editor with the one IndexLib returns for the type and field,
        /// keeping its position, size, name and condition. The new editor starts disabled until an
        /// operator is chosen, and the old one is removed from the panel and disposed.
        /// </summary>
        private void ChangeControl(IValueEditor c, ResultType type, string field)
        {
            Point location = c.Location;
            Size size = c.Size;
            Condition cond = (Condition)c.Tag;
            IValueEditor texto = IndexLib.GetFieldValueEditor(type, field);
            scrollableControl.Controls.Remove((Control)c);
            ((Control)c).Dispose();
            texto.Name = StringEnum.txtBoxCriterioValor;
            texto.Tag = cond;
            texto.Location = location;
            texto.Size = size;
            texto.Enabled = false;
            texto.EditValueChanged += CriterioValor_EditValueChanged;
            scrollableControl.Controls.Add((Control)texto);
            // When ready, the condition's value is reset to the new editor's starting value (the
            // Checked state for a check box), so a value typed for the previous field is dropped.
            if (ready)
            {
                if(texto.GetType() == typeof(CheckEdit))
                {
                    cond.Value = ((CheckEdit)texto).Checked;
                }
                else
                {
                    cond.Value = texto.EditValue;
                }
            }
            // The row map must point at the new editor, because the handlers and QueryToControls
            // reach the value editor through controls.
            controls[cond].Value = texto;
        }

        /// <summary>
        /// Clears the operator list and disables it when no field is chosen; otherwise it lists the
        /// operators IndexLib gives for the field's type, field and current value editor.
        /// </summary>
        private void PopulateOperators(FieldNameCaption pair, ComboBoxEdit combo, IValueEditor texto)
        {
            combo.Properties.Items.Clear();
            combo.SelectedIndex = -1;
            if (pair?.Field == null)
            {
                combo.Enabled = false;
                return;
            }
            combo.Enabled = true;
            foreach (string value in IndexLib.GetFieldOperators(pair.Type, pair.Field, texto))
            {
                combo.Properties.Items.Add(value);
            }
        }

        /// <summary>
        /// Fills the value-id list with the items of the chosen value type: rosters for sent
        /// conversation details, else the entity items of that type's entity type, which
        /// QueryToControls and CriterioValueId_SelectedValueChanged read back.
        /// </summary>
        public void PopulateValueIds(string valueType, ComboBoxEdit combo)
        {
            combo.Properties.Items.Clear();
            combo.SelectedIndex = -1;

            if (valueType == null)
            {
                combo.Enabled = false;
                return;
            }

            combo.Enabled = true;
            ResultType type = Entity.GetResultType(valueType);
            if (type == ResultType.SentConversationDetail)
            {
                // Rosters are shown for the sent-conversation-detail type; for every other type
                // the items come from the cache for the mapped entity type.
                foreach (RosterListView roster in Access.Cache.Shared.CommonDB.LoadRosters())
                {
                    combo.Properties.Items.Add(roster);
                }
                return;
            }

            foreach (IEntityItem item in Access.Cache.Shared.CommonDB.LoadAll(GetEntityType(type)))
            {
                combo.Properties.Items.Add(item);
            }
        }

        /// <summary>
        /// Populate the combo box with available ValueTypes for a concrete field
        /// </summary>
        /// <param name="field">Field name</param>
        /// <param name="combo">ComboBox to populate</param>
        public void PopulateValueTypes(string field, ComboBoxEdit combo)
        {
            combo.Properties.Items.Clear();
            combo.SelectedIndex = -1;
            if(field == null)
            {
                combo.Enabled = false;
                return;
            }
            combo.Enabled = true;
            // ParentRosterId offers four value types plus one that depends on the query kind;
            // ParentId offers only Conversation; any other field leaves the combo enabled but
            // empty.
            switch (field)
            {
                case StringEnum.ParentRosterId:
                    combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.Account));
                    combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.Contact));
                    combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.SentConversation));
                    combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.Conversation));
                    if (Type == ResultType.Email)
                        combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.SentConversationDetail));
                    else if (Type == ResultType.ChatBox)
                        combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.Chat));
                    break;
                case StringEnum.ParentId:
                    combo.Properties.Items.Add(Entity.GetResultTypePluralNameLower(ResultType.Conversation));
                    break;
                default:
                    break;

            }
        }

        #endregion
    }
}
