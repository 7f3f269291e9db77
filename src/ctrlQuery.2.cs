/*
 * Renders a search condition tree as an editable chart on a scrollable panel and writes the user's
 * edits back into that tree. A Paint with the refresh flag set rebuilds everything: it disposes
 * the old controls, moves each group's subgroups after its plain rows, lays out one row of editors
 * per node recursively, and then fills the editors from the tree while the loaded flag is off, so
 * their change handlers refill other editors without touching the tree. Once loaded, each handler
 * finds its node through the control's Tag and that node's other editors through the per-node
 * control map, and stores the new field, operator, value or related entity. Adding or deleting
 * nodes changes the tree, sets the refresh flag and invalidates the panel. Every paint also draws
 * gray connector lines from the stored row positions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Library.ControlLibrary;
using PELDEBEX.Library.SearchIndex;
using DevExpress.XtraEditors;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.ServerCluster.Entity;
using DevExpress.XtraEditors.Controls;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Recording;
using PELDEBEX.ServerCluster.Company;
using PELDEBEX.ServerCluster.Opportunity;
using PELDEBEX.ServerCluster.Scan;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Phone;
using System.Drawing;
using PELDEBEX.Client.Access.Cache.Shared;

namespace PELDEBEX.Client.Search.Main
{
    public partial class ctrlQuery : XtraUserControl
    {
        #region Static

        /// <summary>
        /// Top-left corner of the result-type row; the root node's row starts 36 pixels lower, at
        /// m_conditionStart.
        /// </summary>
        private static readonly Point m_chartStart = new Point(24, 24);
        private static readonly Point m_conditionStart = new Point(24, 60);
        private static readonly Size m_resultTypeSize = new Size(100, 20);

        /// <summary>
        /// Fixed sizes of the editors in one plain condition row. Each editor is placed
        /// ConditionMargin pixels to the right of the one before it, so with the row starting at
        /// X=48 the operator starts at 48+120+16=184 and the value editor at 184+120+16=320.
        /// </summary>
        private static readonly Size ConditionFieldSize = new Size(120, 20);
        private static readonly Size ConditionOperatorSize = new Size(120, 20);
        private static readonly Size ConditionValueSize = new Size(150, 20);
        private static readonly Size ConditionDeleteSize = new Size(24, 20);
        private static readonly int ConditionMargin = 16;

        /// <summary>
        /// Sizes of the entity-type and entity combos that sit where the operator and value editors
        /// would be in a relation row.
        /// </summary>
        private static readonly Size EntityTypeSize = new Size(120, 20);
        private static readonly Size EntityIdSize = new Size(150, 20);

        /// <summary>
        /// Width of a group's operator combo, and the gap between the links that follow the group's
        /// caption.
        /// </summary>
        private static readonly Size BranchOperatorSize = new Size(60, 20);
        private static readonly Size BranchAddConditionSize = new Size(110, 20);
        private static readonly Size BranchAddSubConditionSize = new Size(130, 20);
        private static readonly int BranchMargin = 16;

        /// <summary>
        /// Each child row is drawn 36 pixels below the previous row and 24 pixels to the right of
        /// its group's row.
        /// </summary>
        private static readonly int m_conditionVerticalMargin = 36;
        private static readonly int m_conditionHorizontalMargin = 24;

        /// <summary>
        /// Connector geometry relative to a row's position: a group's vertical line runs at X+12
        /// from Y+20 down to the last child's Y+10, and each child gets a horizontal line at its
        /// own Y+10. With the 24-pixel indent, each horizontal line is 12 pixels long.
        /// </summary>
        private static readonly int m_horizontalLineOffset = 12;
        private static readonly int m_verticalLineOffset = 10;
        private static readonly int m_verticalLineBottom = 20;
        private static readonly int m_lineWidth = 1; //线的厚度
        private static readonly Brush m_lineBrush = Brushes.Gray;
        /// <summary>
        /// One static pen shared by every instance for all connector lines.
        /// </summary>
        private static readonly Pen m_pen = new Pen(m_lineBrush, m_lineWidth);

        #endregion

        #region Variables

        /// <summary>
        /// Root of the condition tree being edited. It must be set before the first paint, because
        /// Draw and the Type property read it directly.
        /// </summary>
        private Condition m_condition;
        /// <summary>
        /// The result-type combo, kept so LoadData can reselect the current type after each
        /// rebuild.
        /// </summary>
        private ComboBoxEdit m_typeControl;
        /// <summary>
        /// Graphics from CreateGraphics, used only to measure label and link text so each control
        /// can be placed right after the one before it.
        /// </summary>
        private Graphics m_graphics;

        /// <summary>
        /// False while Draw rebuilds and fills the editors. The change handlers check it, so
        /// selections made by LoadData, and the list refills they trigger, are not written back
        /// into the conditions.
        /// </summary>
        private bool m_ifLoaded = false;
        /// <summary>
        /// Chart position of every node as laid out by DrawNode; DrawLine reads it to connect each
        /// group to its children.
        /// </summary>
        private Dictionary<Condition, System.Drawing.Point> m_locations;
        /// <summary>
        /// Editors of every node, looked up by the handlers to reach a node's other editors.
        /// ReplaceValueEditor swaps the Value entry on the same ControlArray, so any code holding
        /// that ControlArray sees the new editor.
        /// </summary>
        private Dictionary<Condition, ControlArray> m_controls;

        #endregion

        #region Properties

        /// <summary>
        /// Root condition shown by the chart. Setting it does not redraw; the chart is rebuilt only
        /// when m_ifRefresh is set and the panel repaints.
        /// </summary>
        public Condition Condition
        {
            get { return m_condition; }
            set { m_condition = value; }
        }

        /// <summary>
        /// Starts true so the first Paint builds the chart; the add and delete handlers set it
        /// again before invalidating the panel.
        /// </summary>
        private bool m_ifRefresh = true;

        /// <summary>
        /// The result type is kept on the root condition, so reading it before Condition is set
        /// throws. Field lists, value editors and new plain or relation conditions all use this
        /// value.
        /// </summary>
        public ResultType Type
        {
            get { return m_condition.Type; }
            private set { m_condition.Type = value; }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// The designer layout runs first, because InitControls and InitEvents use the panel it
        /// creates.
        /// </summary>
        public ctrlQuery()
        {
            InitializeComponent();
            InitControls();
            InitEvents();
        }

        /// <summary>
        /// Creates the empty node maps and the measuring Graphics; the chart itself is not built
        /// until the first Paint.
        /// </summary>
        public void InitControls()
        {
            m_locations = new Dictionary<Condition, Point>();
            m_controls = new Dictionary<Condition, ControlArray>();

            m_graphics = this.CreateGraphics();
        }

        /// <summary>
        /// Hooks the panel's Paint, which drives both rebuilding and line drawing.
        /// </summary>
        public void InitEvents()
        {
            this.m_pnlQuery.Paint += new PaintEventHandler(m_pnlQuery_Paint);
        }

        /// <summary>
        /// Each repaint of the panel clears it and redraws the connectors, because the lines are
        /// painted on the panel surface and are not held by any control.
        /// </summary>
        void m_pnlQuery_Paint(object sender, PaintEventArgs e)
        {
            // The flag is cleared first, so later repaints only redraw lines until an add or
            // delete handler sets it again.
            if (m_ifRefresh)
            {
                m_ifRefresh = false;
                Draw();
            }

            // Lines are drawn only once the maps are complete, because DrawLine indexes
            // m_locations for every node it reaches.
            if (m_ifLoaded)
            {
                e.Graphics.Clear(Color.White);
                DrawLine(e.Graphics, m_condition);
            }
        }

        /// <summary>
        /// Rebuilds the whole chart from m_condition. The order matters: the maps must be empty
        /// because Dictionary.Add throws on a key already present, children are sorted before
        /// layout so positions follow the sorted order, and LoadData runs last because it needs
        /// every node's editors in m_controls.
        /// </summary>
        private void Draw()
        {
            // Handlers fired while the controls are created and filled must not change the tree.
            m_ifLoaded = false;

            m_locations.Clear();
            m_controls.Clear();
            // The old editors and labels are disposed once they are taken off the panel.
            Control[] oldControls = new Control[m_pnlQuery.Controls.Count];
            m_pnlQuery.Controls.CopyTo(oldControls, 0);
            m_pnlQuery.Controls.Clear();
            foreach (Control oldControl in oldControls)
                oldControl.Dispose();

            SortCondition();
            DrawType(m_chartStart);
            DrawNode(m_condition, m_conditionStart);
            LoadData();

            // From here on, user edits in any editor are stored into the conditions.
            m_ifLoaded = true;
        }

        #endregion

        #region DrawControls

        /// <summary>
        /// Builds the "Searching for" label and the result-type combo at the top of the chart.
        /// Every ResultType except Tasks and Invalid is offered, and each item is the lower-case
        /// type name, so the selection handler converts the string back with
        /// Entity.GetTypeEnumLower.
        /// </summary>
        private void DrawType(Point location)
        {
            // Searching for 
            Label searchingFor = new Label();
            searchingFor.Text = "Searching for ";
            searchingFor.AutoSize = true;
            // The text is measured so the combo can start 8 pixels after the label, whatever the
            // font.
            Size searchingForSize = m_graphics.MeasureString(searchingFor.Text, searchingFor.Font).ToSize();
            // Labels sit 3 pixels lower than the 20-pixel editors so their text lines up with the
            // editor text; the links below use the same idea with 1 pixel.
            searchingFor.Location = new Point(location.X, location.Y + 3);
            m_pnlQuery.Controls.Add(searchingFor);

            m_typeControl = new ComboBoxEdit();
            m_typeControl.Name = "resultType";
            m_typeControl.Size = m_resultTypeSize;
            m_typeControl.Location = new Point(searchingFor.Left + searchingForSize.Width + 8, location.Y);
            m_typeControl.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            m_typeControl.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;

            foreach (ResultType item in Enum.GetValues(typeof(ResultType)))
            {
                if (item == ResultType.Tasks || item == ResultType.Invalid)
                {
                    continue;
                }
                m_typeControl.Properties.Items.Add(Entity.GetTypeNameLower(item));
            }

            // The current type is selected before the handler is attached, so this first selection
            // does not run resultType_SelectedValueChanged.
            m_typeControl.SelectedItem = Entity.GetTypeNameLower(Type);
            m_typeControl.SelectedValueChanged += new EventHandler(resultType_SelectedValueChanged);
            m_pnlQuery.Controls.Add(m_typeControl);
        }

        /// <summary>
        /// Lays out a node and, for a group, its children depth-first. It returns the position of
        /// the last row it drew, so the caller can put the next sibling below it. Example: a group
        /// at (24,60) holding a leaf and then a subgroup of two leaves draws the leaf at (48,96),
        /// the subgroup at (48,132) and its leaves at (72,168) and (72,204), and returns (72,204).
        /// </summary>
        private Point DrawNode(Condition condition, Point location)
        {
            // 相对位置
            Point relativeLocation = new Point(location.X, location.Y);

            // Leaf rows are split by operator: RelationalOperator.Relation gets the
            // entity-relation editors, and any other operator gets the field/operator/value
            // editors.
            if (!condition.IsGroupCondition)
            {
                if (condition.Operator != RelationalOperator.Relation)
                    DrawCondition(condition, relativeLocation);
                else
                    DrawRelation(condition, relativeLocation);

                // 绝对位置
                m_locations.Add(condition, location);
                return location;
            }
            else
            {
                DrawGroup(condition, relativeLocation);
                // 绝对位置
                m_locations.Add(condition, location);

                // If the groups
                int offset = relativeLocation.X + m_conditionHorizontalMargin;
                // Children are indented by a fixed offset taken from the group's own X. Only Y
                // carries over from what each recursive call returns, so a deep subgroup pushes
                // later siblings down but not to the right.
                foreach (Condition child in condition.GroupConditions)
                {
                    relativeLocation.Y += m_conditionVerticalMargin;
                    relativeLocation = DrawNode(child, new Point(offset, relativeLocation.Y));
                }

                // For a group with no children, this is the group's own position.
                return relativeLocation;
            }
        }

        /// <summary>
        /// Builds one plain condition row: field combo, operator combo, value editor and delete
        /// link, each tagged with the condition so the shared handlers know which node they belong
        /// to. The value editor made here is swapped by field_SelectedValueChanged for the editor
        /// IndexLib gives for the chosen field.
        /// </summary>
        private void DrawCondition(Condition condition, Point location)
        {
            ControlArray ctrls = new ControlArray();

            // Create FieldName Control
            ComboBoxEdit field = new ComboBoxEdit();
            field.Name = "field";
            field.Tag = condition;
            field.Size = ConditionFieldSize;
            field.Location = new Point(location.X, location.Y);
            field.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            field.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // The field list depends on the current result type, and nothing is selected until
            // LoadData or the user picks a field.
            PopulateFields(field, Type);
            field.SelectedValueChanged += new EventHandler(field_SelectedValueChanged);
            m_pnlQuery.Controls.Add(field);
            ctrls.Field = field;

            // Create Operator Control
            ComboBoxEdit op = new ComboBoxEdit();
            op.Name = "op";
            op.Tag = condition;
            op.Size = ConditionOperatorSize;
            op.Location = new Point(field.Right + ConditionMargin, location.Y);
            op.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            op.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            op.SelectedIndexChanged += new EventHandler(op_SelectedValueChanged);
            // The operator stays disabled until a field is chosen and PopulateFieldOperators fills
            // and enables it.
            op.Enabled = false;
            m_pnlQuery.Controls.Add(op);
            ctrls.Operator = op;

            // Create Value Control
            TextEditCustom value = new TextEditCustom();
            value.Name = "value";
            value.Tag = condition;
            value.Size = ConditionValueSize;
            value.Location = new Point(op.Right + ConditionMargin, location.Y);
            value.EditValueChanged += new EventHandler(value_EditValueChanged);
            // The value editor is enabled only once an operator is chosen, in
            // op_SelectedValueChanged.
            value.Enabled = false;
            m_pnlQuery.Controls.Add(value);
            ctrls.Value = value;

            // Create Delete Control
            HyperLinkEdit del = new HyperLinkEdit();
            del.Tag = condition;
            del.AutoSizeInLayoutControl = true;
            del.BorderStyle = BorderStyles.NoBorder;
            del.Text = "Delete Condition";
            // The link is sized exactly to its measured text.
            Size sizeDel = m_graphics.MeasureString(del.Text, del.Font).ToSize();
            del.Size = sizeDel;
            del.Location = new Point(value.Right + ConditionMargin, location.Y + 1);
            del.Click += new EventHandler(delete_Click);
            m_pnlQuery.Controls.Add(del);

            // Operator is set only for plain rows; resultType_SelectedValueChanged uses a null
            // Operator to recognise relation rows.
            m_controls.Add(condition, ctrls);
        }

        /// <summary>
        /// Builds a relation row: a relation-name combo ("related to" or "member of"), an
        /// entity-type combo, an entity combo and a delete link. The three combos form a chain in
        /// which each selection refills and enables the next one.
        /// </summary>
        private void DrawRelation(Condition condition, Point location)
        {
            ControlArray ctrls = new ControlArray();

            // Create FieldName Control
            ComboBoxEdit field = new ComboBoxEdit();
            field.Name = "field";
            field.Tag = condition;
            field.Size = ConditionFieldSize;
            field.Location = new Point(location.X, location.Y);
            field.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            field.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            PopulateRelations(field);
            field.SelectedValueChanged += new EventHandler(fieldRelation_SelectedValueChanged);
            m_pnlQuery.Controls.Add(field);
            ctrls.Field = field;

            // Create Value Type Control
            ComboBoxEdit valueType = new ComboBoxEdit();
            valueType.Name = "valueType";
            valueType.Tag = condition;
            valueType.Size = EntityTypeSize;
            valueType.Location = new Point(field.Right + ConditionMargin, location.Y);
            valueType.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            valueType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            valueType.SelectedValueChanged += new EventHandler(valueType_SelectedValueChanged);
            // Disabled until a relation name is chosen; PopulateValueTypes enables it.
            valueType.Enabled = false;
            m_pnlQuery.Controls.Add(valueType);
            ctrls.ValueType = valueType;

            // Create Value ID Control
            ComboBoxEdit valueID = new ComboBoxEdit();
            valueID.Name = "valueId";
            valueID.Tag = condition;
            valueID.Size = EntityIdSize;
            valueID.Location = new Point(valueType.Right + ConditionMargin, location.Y);
            valueID.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            valueID.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            valueID.SelectedIndex = -1;
            valueID.SelectedValueChanged += new EventHandler(valueId_SelectedValueChanged);
            valueID.Enabled = false;
            m_pnlQuery.Controls.Add(valueID);
            ctrls.ValueId = valueID;

            // Create Delete Control
            HyperLinkEdit del = new HyperLinkEdit();
            del.Tag = condition;
            del.AutoSizeInLayoutControl = true;
            del.BorderStyle = BorderStyles.NoBorder;
            del.Text = "Delete Relation";
            Size sizeDel = m_graphics.MeasureString(del.Text, del.Font).ToSize();
            del.Size = sizeDel;
            del.Location = new Point(valueID.Right + ConditionMargin, location.Y + 1);
            del.Click += new EventHandler(delete_Click);
            m_pnlQuery.Controls.Add(del);

            // No Operator editor is stored for this row, which marks it as a relation row for the
            // result-type handler.
            m_controls.Add(condition, ctrls);
        }

        /// <summary>
        /// Builds a group row: the "If" label, the combo choosing how the children combine, a
        /// caption, and three links that append a plain condition, a relation or a subgroup to this
        /// group. A group has no delete link of its own; it goes away only when delete_Click
        /// collapses an empty or single-child group.
        /// </summary>
        private void DrawGroup(Condition condition, Point location)
        {
            ControlArray ctrls = new ControlArray();

            Label pLabel = new Label();
            pLabel.Text = "If";
            pLabel.AutoSize = true;
            Size pSize = m_graphics.MeasureString(pLabel.Text, pLabel.Font).ToSize();
            pLabel.Location = new Point(location.X, location.Y + 3);
            m_pnlQuery.Controls.Add(pLabel);

            // Create Operator Control
            ComboBoxEdit combo = new ComboBoxEdit();
            combo.Name = "op";
            combo.Tag = condition;
            combo.Size = BranchOperatorSize;
            combo.Location = new Point(pLabel.Left + pSize.Width + 8, location.Y);
            combo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            combo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // One entry per BinaryOperator value, in enum order; op_SelectedValueChanged turns the
            // chosen name back into the enum with IndexLib.GetBinaryOperatorEnum.
            foreach (BinaryOperator item in Enum.GetValues(typeof(BinaryOperator)))
                combo.Properties.Items.Add(IndexLib.GetBinaryOperatorName(item));
            // The first operator is shown by default; LoadData then selects the one stored on the
            // group.
            combo.SelectedItem = combo.Properties.Items[0];
            combo.SelectedIndexChanged += new EventHandler(op_SelectedValueChanged);
            m_pnlQuery.Controls.Add(combo);
            ctrls.GroupOperator = combo;

            Label tLabel = new Label();
            tLabel.Text = "of the following conditions are met:";
            tLabel.AutoSize = true;
            Size tSize = m_graphics.MeasureString(tLabel.Text, tLabel.Font).ToSize();
            tLabel.Location = new Point(combo.Right + 5, location.Y + 3);
            m_pnlQuery.Controls.Add(tLabel);

            // Add a new single condition to the branch node
            HyperLinkEdit add1 = new HyperLinkEdit();
            add1.Tag = condition;
            add1.AutoSizeInLayoutControl = true;
            add1.BorderStyle = BorderStyles.NoBorder;
            add1.Text = "Add Condition";
            Size sizeAdd1 = m_graphics.MeasureString(add1.Text, add1.Font).ToSize();
            add1.Size = sizeAdd1;
            // Each link is placed BranchMargin pixels after the right edge of the control before
            // it.
            add1.Location = new Point(tLabel.Left + tSize.Width + BranchMargin, location.Y + 1);
            add1.Click += new EventHandler(addCondition_Click);
            m_pnlQuery.Controls.Add(add1);

            // Add a new relation to the branch node
            HyperLinkEdit add2 = new HyperLinkEdit();
            add2.Tag = condition;
            add2.AutoSizeInLayoutControl = true;
            add2.BorderStyle = BorderStyles.NoBorder;
            add2.Text = "Add Relation";
            Size sizeAdd2 = m_graphics.MeasureString(add2.Text, add2.Font).ToSize();
            add2.Size = sizeAdd2;
            add2.Location = new Point(add1.Right + BranchMargin, location.Y + 1);
            add2.Click += new EventHandler(addRelation_Click);
            m_pnlQuery.Controls.Add(add2);

            // Add a new sub branch node to the branch node
            HyperLinkEdit add3 = new HyperLinkEdit();
            add3.Tag = condition;
            add3.AutoSizeInLayoutControl = true;
            add3.BorderStyle = BorderStyles.NoBorder;
            add3.Text = "Add Group";
            Size sizeAdd3 = m_graphics.MeasureString(add3.Text, add3.Font).ToSize();
            add3.Size = sizeAdd3;
            add3.Location = new Point(add2.Right + BranchMargin, location.Y + 1);
            add3.Click += new EventHandler(addGroup_Click);
            m_pnlQuery.Controls.Add(add3);

            m_controls.Add(condition, ctrls);
        }

        /// <summary>
        /// Draws the connectors for a node and then, recursively, for each of its children. A group
        /// with children gets one vertical line down its left side and a horizontal line to each
        /// child, while leaves and empty groups draw nothing. The current scroll offsets are
        /// subtracted so the lines move with the scrolled rows.
        /// </summary>
        private void DrawLine(Graphics graphics, Condition condition)
        {
            Point p = m_locations[condition];

            p.X -= m_pnlQuery.HorizontalScroll.Value;
            p.Y -= m_pnlQuery.VerticalScroll.Value;

            if (condition.IsGroupCondition && condition.GroupConditions.Count > 0)
            {
                // The vertical line stops at the last child's connector height, where that child's
                // horizontal line begins. Example: a group at (24,60) whose last child sits at
                // Y=132, with no scrolling, gets a line at X=36 from Y=80 to Y=142.
                Condition end = condition.GroupConditions[condition.GroupConditions.Count - 1];

                // Vertical line
                graphics.DrawLine(m_pen, new Point(p.X + m_horizontalLineOffset, p.Y + m_verticalLineBottom), new Point(p.X + m_horizontalLineOffset, m_locations[end].Y - m_pnlQuery.VerticalScroll.Value + m_verticalLineOffset));

                // Each horizontal line runs from the group's vertical line to the child's left
                // edge: for a child at (48,96) that is X=36 to X=48 at Y=106.
                foreach (Condition item in condition.GroupConditions)
                {
                    // Horizontal line
                    graphics.DrawLine(m_pen, new Point(p.X + m_horizontalLineOffset, m_locations[item].Y - m_pnlQuery.VerticalScroll.Value + m_verticalLineOffset), new Point(m_locations[item].X - m_pnlQuery.HorizontalScroll.Value, m_locations[item].Y - m_pnlQuery.VerticalScroll.Value + m_verticalLineOffset));

                    DrawLine(graphics, item);
                }
            }
        }

        #endregion

        #region LoadAndSave

        /// <summary>
        /// Finds the group whose GroupConditions contains the given node, by a depth-first search
        /// from the root that descends only into groups. It returns null for the root itself or for
        /// a node that is not in the tree, which is what stops delete_Click at the root.
        /// </summary>
        private Condition GetParentCondition(Condition condition)
        {
            Condition parent = null;

            Stack<Condition> stack = new Stack<Condition>();
            stack.Push(m_condition);

            while (stack.Count != 0)
            {
                Condition current = stack.Pop();

                // The search ends at the first group whose list contains the node.
                if (current.GroupConditions.Contains(condition))
                {
                    parent = current;
                    break;
                }

                foreach (Condition item in current.GroupConditions)
                {
                    if (item.IsGroupCondition)
                        stack.Push(item);
                }
            }

            return parent;
        }

        /// <summary>
        /// Fills every node's editors from the tree, depth-first from the root. It runs with
        /// m_ifLoaded false, so the change events it triggers only refill dependent editors and
        /// leave the conditions alone.
        /// </summary>
        private void LoadData()
        {
            m_typeControl.SelectedItem = Entity.GetTypeNameLower(Type);

            Stack<Condition> stack = new Stack<Condition>();
            stack.Push(m_condition);

            while (stack.Count != 0)
            {
                Condition currentCondition = stack.Pop();
                // Every node has an entry, because DrawNode added one for each node reached from
                // the root.
                ControlArray ctrls = m_controls[currentCondition];

                if (currentCondition.IsGroupCondition)
                {
                    ctrls.GroupOperator.SelectedItem = IndexLib.GetBinaryOperatorName(currentCondition.GroupOperator);
                    foreach (Condition item in currentCondition.GroupConditions)
                        stack.Push(item);
                }
                else
                {
                    if (currentCondition.Operator != RelationalOperator.Relation)
                    {
                        // The field must be selected before the value and operator. Selecting it
                        // runs field_SelectedValueChanged, which swaps in the value editor for
                        // that field and refills the operator list, and since ctrls is the same
                        // ControlArray that handler updates, ctrls.Value below is already the new
                        // editor.
                        if (currentCondition.Field == null)
                            ctrls.Field.SelectedItem = null;
                        else
                        {
                            // The combo holds FieldNameCaption objects, so the stored field name
                            // is matched against each item's Field.
                            foreach (FieldNameCaption item in ctrls.Field.Properties.Items)
                                if (item.Field == currentCondition.Field)
                                    ctrls.Field.SelectedItem = item;
                        }

                        if (currentCondition.Value == null)
                            ctrls.Value.EditValue = null;
                        else
                        {
                            // Stored values are plain data: lookup fields hold a Guid and enum
                            // fields hold an enum value. Each case turns the stored value back
                            // into what the field's editor shows, the reverse of the conversion in
                            // value_EditValueChanged.
                            switch (IndexLib.GetFieldType(Type, currentCondition.Field))
                            {
                                // Lookup fields store the chosen item's Id. The editor is treated
                                // as a ComboBoxEdit, and the item with that Id is selected; if no
                                // item in the list has that Id, the editor is cleared.
                                case FieldType.ProjectPriority:
                                    {
                                        bool exist = false;
                                        foreach (ProjectPriorityItem item in ((ComboBoxEdit)ctrls.Value).Properties.Items)
                                            if (item.Property.Id == (Guid)currentCondition.Value)
                                            {
                                                ctrls.Value.EditValue = item;
                                                exist = true;
                                                break;
                                            }
                                        if (!exist)
                                            ctrls.Value.EditValue = null;
                                        break;
                                    }
                                case FieldType.ProjectStatus:
                                    {
                                        bool exist = false;
                                        foreach (ProjectStatusItem item in ((ComboBoxEdit)ctrls.Value).Properties.Items)
                                            if (item.Property.Id == (Guid)currentCondition.Value)
                                            {
                                                ctrls.Value.EditValue = item;
                                                exist = true;
                                                break;
                                            }
                                        if (!exist)
                                            ctrls.Value.EditValue = null;
                                        break;
                                    }
                                case FieldType.ProjectCategory:
                                    {
                                        bool exist = false;
                                        foreach (ProjectCategoryItem item in ((ComboBoxEdit)ctrls.Value).Properties.Items)
                                            if (item.Category.Id == (Guid)currentCondition.Value)
                                            {
                                                ctrls.Value.EditValue = item;
                                                exist = true;
                                                break;
                                            }
                                        if (!exist)
                                            ctrls.Value.EditValue = null;
                                        break;
                                    }
                                case FieldType.OpportunityStage:
                                    {
                                        bool exist = false;
                                        foreach (OpportunityStageItem item in ((ComboBoxEdit)ctrls.Value).Properties.Items)
                                            if (item.Property.Id == (Guid)currentCondition.Value)
                                            {
                                                ctrls.Value.EditValue = item;
                                                exist = true;
                                                break;
                                            }
                                        if (!exist)
                                            ctrls.Value.EditValue = null;
                                        break;
                                    }
                                case FieldType.OpportunityType:
                                    {
                                        bool exist = false;
                                        foreach (OpportunityTypeItem item in ((ComboBoxEdit)ctrls.Value).Properties.Items)
                                            if (item.Property.Id == (Guid)currentCondition.Value)
                                            {
                                                ctrls.Value.EditValue = item;
                                                exist = true;
                                                break;
                                            }
                                        if (!exist)
                                            ctrls.Value.EditValue = null;
                                        break;
                                    }
                                case FieldType.OpportunityCurrency:
                                    {
                                        bool exist = false;
                                        foreach (OpportunityCurrencyItem item in ((ComboBoxEdit)ctrls.Value).Properties.Items)
                                            if (item.Currency.Id == (Guid)currentCondition.Value)
                                            {
                                                ctrls.Value.EditValue = item;
                                                exist = true;
                                                break;
                                            }
                                        if (!exist)
                                            ctrls.Value.EditValue = null;
                                        break;
                                    }
                                // Enum fields are rebuilt by parsing the stored value's string
                                // form with Utilities.ParseEnum.
                                case FieldType.CallState:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<CallState>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.Importance:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<Importance>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.CalendarType:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<CalendarType>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.ItemDirection:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<ItemDirection>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.MeetingStatus:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<MeetingStatus>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.RecordingType:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<RecordingType>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.ScanType:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<ScanType>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.Source:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<EntityType>(currentCondition.Value.ToString());
                                    break;
                                case FieldType.Classification:
                                    ctrls.Value.EditValue = Utilities.ParseEnum<OpportunityClassification>(currentCondition.Value.ToString());
                                    break;
                                // Any other field type gets the stored value as it is.
                                default:
                                    ctrls.Value.EditValue = currentCondition.Value;
                                    break;
                            }
                        }

                        // The operator is selected last; its change handler enables the value
                        // editor when an item is selected.
                        ctrls.Operator.SelectedItem = IndexLib.GetRelationalOperatorName(currentCondition.Operator);
                    }
                    else
                    {
                        // Relation rows are filled in chain order: the relation name refills the
                        // entity types, the entity type refills the entity list, and only then can
                        // the stored entity be matched by both its EntityType and its Id.
                        ctrls.Field.SelectedItem = currentCondition.Field;
                        // ResultType.Invalid means no entity type was chosen, so the combo is left
                        // empty.
                        ctrls.ValueType.SelectedItem = (currentCondition.ValueType == ResultType.Invalid) ? null : Entity.GetTypeNameLower(currentCondition.ValueType);
                        foreach (IEntityItem item in ctrls.ValueId.Properties.Items)
                        {
                            if (item.EntityType == GetEntityType(currentCondition.ValueType) && item.Id == currentCondition.ValueId)
                                ctrls.ValueId.SelectedItem = item;
                        }
                    }
                }
            }
        }

        private void SaveData()
        {
        }

        /// <summary>
        /// Reorders the children of every group in the tree so plain and relation rows come first
        /// and subgroups last, keeping the relative order within each kind. Example: children [A,
        /// G1, B, G2] become [A, B, G1, G2]. It changes the tree itself, not just the drawing.
        /// </summary>
        private void SortCondition()
        {
            Stack<Condition> stack = new Stack<Condition>();
            stack.Push(m_condition);

            while (stack.Count != 0)
            {
                Condition current = stack.Pop();

                if (current.IsGroupCondition)
                {
                    List<Condition> child = new List<Condition>();
                    List<Condition> group = new List<Condition>();
                    
                    foreach (Condition item in current.GroupConditions)
                    {
                        if (item.IsGroupCondition)
                        {
                            group.Add(item);
                            stack.Push(item);
                        }
                        else
                            child.Add(item);
                    }

                    // The list is cleared and refilled in place, so the group keeps the same list
                    // object and the same Condition objects.
                    current.GroupConditions.Clear();

                    foreach (Condition item in child)
                    {
                        current.GroupConditions.Add(item);
                    }
                    foreach (Condition item in group)
                    {
                        current.GroupConditions.Add(item);
                    }
                }
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Runs when the result type changes. Once loaded, it stores the new type on the root. It
        /// then refills every row: plain rows get the new type's field list, and relation rows get
        /// their relation list and dependent combos reset by calling the other handlers directly.
        /// Group rows have no Field editor and are skipped.
        /// </summary>
        private void resultType_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit type = (ComboBoxEdit)sender;
            String typeName = (string)type.SelectedItem;
            ResultType typeChanged = Entity.GetTypeEnumLower(typeName);

            // Before loading finishes, only the editors are refreshed and the tree keeps its type.
            if (m_ifLoaded)
                Type = typeChanged;

            foreach (ControlArray item in m_controls.Values)
            {
                if (item.Field != null)
                {
                    if (item.Operator != null)
                    {
                        PopulateFields(item.Field, Type);
                        // The field handler is called directly with the refilled combo, so the
                        // value editor and operator list follow the cleared field selection.
                        field_SelectedValueChanged(item.Field, null);
                    }
                    else
                    {
                        PopulateRelations(item.Field);
                        fieldRelation_SelectedValueChanged(item.Field, null);
                        valueType_SelectedValueChanged(item.ValueType, null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a plain row's field changes. Once loaded, it stores the field name and the
        /// current type on the condition. In every case it swaps the value editor for one that
        /// suits the field and then rebuilds the operator list from that new editor's type, which
        /// is why ReplaceValueEditor runs first.
        /// </summary>
        private void field_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit field = (ComboBoxEdit)sender;
            Condition condition = (Condition)field.Tag;
            FieldNameCaption item = (FieldNameCaption)field.SelectedItem;

            if (m_ifLoaded)
            {
                condition.Field = (item == null) ? null : item.Field;
                condition.Type = Type;
            }

            ReplaceValueEditor(m_controls[condition].Value, condition.Type, (item == null) ? null : item.Field);
            PopulateFieldOperators((item == null) ? null : item.Field, m_controls[condition].Operator, m_controls[condition].Value);
        }

        /// <summary>
        /// Runs when a relation row's relation name changes. The chosen text itself is stored as
        /// the condition's Field, and the entity-type combo is refilled for it.
        /// </summary>
        private void fieldRelation_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit field = (ComboBoxEdit)sender;
            Condition condition = (Condition)field.Tag;
            string selected = (string)field.SelectedItem;

            if (m_ifLoaded)
            {
                condition.Field = selected;
                condition.Type = Type;
                // The value lists are refilled with nothing chosen, so the old item goes too.
                condition.ValueId = Guid.Empty;
            }
            
            PopulateValueTypes(selected, m_controls[condition].ValueType);
        }

        /// <summary>
        /// Runs when a relation row's entity type changes; it stores the type and refills the
        /// entity combo with every entity of that type.
        /// </summary>
        private void valueType_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit entityType = (ComboBoxEdit)sender;
            Condition condition = (Condition)entityType.Tag;
            string type = (string)entityType.SelectedItem;

            if (m_ifLoaded)
            {
                condition.ValueType = Entity.GetTypeEnumLower(type);
                condition.Type = Type;
                // The item list is refilled with nothing chosen, so the old item goes too.
                condition.ValueId = Guid.Empty;
            }
            PopulateValueIds(type, m_controls[condition].ValueId);
        }

        /// <summary>
        /// Stores the chosen entity's Id, or Guid.Empty when the combo has no selection.
        /// </summary>
        private void valueId_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit valueId = (ComboBoxEdit)sender;
            Condition condition = (Condition)valueId.Tag;

            if (m_ifLoaded)
                condition.ValueId = (valueId.SelectedItem == null) ? Guid.Empty : ((IEntityItem)valueId.SelectedItem).Id;
        }

        /// <summary>
        /// Converts what the value editor holds into the form kept in the condition. An EnumItem
        /// becomes its Value, each lookup item becomes the Id of the property, category or currency
        /// it wraps, and anything else is stored unchanged. The checks compare exact runtime types.
        /// </summary>
        private void value_EditValueChanged(object sender, EventArgs e)
        {
            IValueEditor value = (IValueEditor)sender;
            Condition condition = (Condition)value.Tag;

            if (m_ifLoaded)
            {
                if (value.EditValue == null)
                    condition.Value = null;
                else if (value.EditValue.GetType() == typeof(EnumItem))
                    condition.Value = ((EnumItem)value.EditValue).Value;
                else if (value.EditValue.GetType() == typeof(ProjectPriorityItem))
                    condition.Value = ((ProjectPriorityItem)value.EditValue).Property.Id;
                else if (value.EditValue.GetType() == typeof(ProjectStatusItem))
                    condition.Value = ((ProjectStatusItem)value.EditValue).Property.Id;
                else if (value.EditValue.GetType() == typeof(ProjectCategoryItem))
                    condition.Value = ((ProjectCategoryItem)value.EditValue).Category.Id;
                else if (value.EditValue.GetType() == typeof(OpportunityStageItem))
                    condition.Value = ((OpportunityStageItem)value.EditValue).Property.Id;
                else if (value.EditValue.GetType() == typeof(OpportunityTypeItem))
                    condition.Value = ((OpportunityTypeItem)value.EditValue).Property.Id;
                else if (value.EditValue.GetType() == typeof(OpportunityCurrencyItem))
                    condition.Value = ((OpportunityCurrencyItem)value.EditValue).Currency.Id;
                else
                    condition.Value = value.EditValue;
            }
        }

        /// <summary>
        /// Shared by each group's operator combo and each plain row's relational operator combo;
        /// the tagged condition's IsGroupCondition decides which enum the selected name is
        /// converted to.
        /// </summary>
        private void op_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit op = (ComboBoxEdit)sender;
            Condition condition = (Condition)op.Tag;

            if (m_ifLoaded)
            {
                if (condition.IsGroupCondition)
                    condition.GroupOperator = IndexLib.GetBinaryOperatorEnum((string)op.SelectedItem);
                else
                    condition.Operator = IndexLib.GetRelationalOperatorEnum((string)op.SelectedItem);
            }

            // For plain rows, the value editor is enabled exactly when an operator is selected,
            // that is, when the index is not -1.
            if (!condition.IsGroupCondition)
            {
                if (op.SelectedIndex == -1)
                    m_controls[condition].Value.Enabled = false;
                else
                    m_controls[condition].Value.Enabled = true;
            }
        }

        /// <summary>
        /// Appends an empty plain condition of the current result type to the clicked group. The
        /// chart is not rebuilt here: setting m_ifRefresh and invalidating makes the next Paint
        /// call Draw, which also sorts the new row ahead of any subgroups.
        /// </summary>
        private void addCondition_Click(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            Condition parent = (Condition)ctrl.Tag;
            Condition condition = new Condition { Type = Type, IsGroupCondition = false };
            parent.GroupConditions.Add(condition);

            m_ifRefresh = true;
            m_pnlQuery.Invalidate();
        }

        private void addRelation_Click(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            Condition parent = (Condition)ctrl.Tag;
            // Relation rows are marked by RelationalOperator.Relation and start with no entity
            // chosen.
            Condition condition = new Condition { Type = Type, IsGroupCondition = false, Operator = RelationalOperator.Relation, ValueId = Guid.Empty };
            parent.GroupConditions.Add(condition);

            m_ifRefresh = true;
            m_pnlQuery.Invalidate();
        }

        /// <summary>
        /// Appends a subgroup that already holds two empty plain conditions, so it has rows to fill
        /// as soon as it is drawn. These children start without the current Type;
        /// field_SelectedValueChanged sets it once a field is chosen.
        /// </summary>
        private void addGroup_Click(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            Condition parent = (Condition)ctrl.Tag;
            Condition child = new Condition
            {
                IsGroupCondition = true,
                GroupConditions = new List<Condition>
                                        {
                                            new Condition { IsGroupCondition = false },
                                            new Condition { IsGroupCondition = false }
                                        }
            };
            parent.GroupConditions.Add(child);

            m_ifRefresh = true;
            m_pnlQuery.Invalidate();
        }

        /// <summary>
        /// Removes the clicked row's condition from its group, tidies the groups above it, and
        /// rebuilds the chart on the next Paint. The clicked condition is always a plain or
        /// relation row, since only those rows have delete links.
        /// </summary>
        private void delete_Click(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            Condition condition = (Condition)ctrl.Tag;
            Condition parent = GetParentCondition(condition);

            // 先从父节点里移除删除节点
            parent.GroupConditions.Remove(condition);

            // 当父节点的子节点数为0，则父节点自删除
            // 当父节点的子节点数为1，则父节点的位置由该子节点替代
            while (true)
            {
                // The walk stops at the root, which has no parent, so the root group stays even
                // when it is left empty.
                Condition grandparent = GetParentCondition(parent);

                if (grandparent == null)
                {
                    break;
                }

                // An emptied group is removed, and the walk moves up to check its parent the same
                // way. Example: deleting the only row of a subgroup removes the subgroup, and if
                // that leaves the subgroup's parent with one child, the next pass collapses that
                // parent too.
                if (parent.GroupConditions.Count == 0)
                {
                    grandparent.GroupConditions.Remove(parent);
                    parent = grandparent;
                }
                else if (parent.GroupConditions.Count == 1)
                {
                    // A group with one child is replaced by that child, which goes to the end of
                    // the grandparent's list; the next Draw's SortCondition moves it ahead of any
                    // subgroups if it is a plain row. The removed group then has no parent, so the
                    // next pass finds no grandparent and the loop ends.
                    grandparent.GroupConditions.Remove(parent);
                    grandparent.GroupConditions.Add(parent.GroupConditions[0]);
                }
                else
                {
                    break;
                }
            }

            m_ifRefresh = true;
            m_pnlQuery.Invalidate();
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Maps the result types offered for relations to the entity type stored on entity items;
        /// any other type falls back to EntityType.Contact.
        /// </summary>
        private EntityType GetEntityType(ResultType type)
        {
            switch (type)
            {
                case ResultType.Contacts: return EntityType.Contact;
                case ResultType.Companies: return EntityType.Company;
                case ResultType.Categories: return EntityType.Category;
                case ResultType.Projects: return EntityType.Project;
            }

            return EntityType.Contact;
        }

        /// <summary>
        /// Relation rows offer two fixed names. PopulateValueTypes switches on the same strings, so
        /// the texts must match.
        /// </summary>
        private void PopulateRelations(ComboBoxEdit combo)
        {
            combo.Properties.Items.Clear();
            combo.Properties.Items.Add("related to");
            combo.Properties.Items.Add("member of");
            combo.SelectedIndex = -1;
        }

        /// <summary>
        /// Fills a field combo with one FieldNameCaption for each searchable field of the type,
        /// captioned from the language service under the key
        /// Search.Caption.&lt;type&gt;.&lt;field&gt;, and leaves nothing selected.
        /// </summary>
        private void PopulateFields(ComboBoxEdit combo, ResultType type)
        {
            combo.Properties.Items.Clear();

            IList<String> fields = IndexLib.GetSearchFields(type);
            string caption;
            FieldNameCaption item;
            foreach (String field in fields)
            {
                caption = Language.LanguageService.GetString(String.Format("Search.Caption.{0}.{1}", type, field));
                item = new FieldNameCaption(type, field, caption);
                combo.Properties.Items.Add(item);
            }

            combo.SelectedIndex = -1;
        }

        /// <summary>
        /// Swaps a row's value editor for the one IndexLib builds for the type and field, at the
        /// same position and size, disabled until an operator is chosen. Once loaded, it also
        /// resets the condition's value: a CheckEdit stores its current Checked state and any other
        /// editor stores null. Updating m_controls keeps later handlers and LoadData pointed at the
        /// new editor.
        /// </summary>
        private void ReplaceValueEditor(IValueEditor oldCtrl, ResultType type, string field)
        {
            Point location = oldCtrl.Location;
            Size size = oldCtrl.Size;
            Condition condition = (Condition)oldCtrl.Tag;
            IValueEditor newCtrl = IndexLib.GetFieldValueEditor(type, field);

            m_pnlQuery.Controls.Remove((Control)oldCtrl);
            newCtrl.Name = "value";
            newCtrl.Tag = condition;
            newCtrl.Location = location;
            newCtrl.Size = size;
            newCtrl.Enabled = false;
            newCtrl.EditValueChanged += new EventHandler(value_EditValueChanged);
            m_pnlQuery.Controls.Add((Control)newCtrl);

            if (m_ifLoaded)
            {
                if (newCtrl.GetType() == typeof(CheckEdit))
                    condition.Value = ((CheckEdit)newCtrl).Checked;
                else
                    condition.Value = null;
            }

            m_controls[condition].Value = newCtrl;
        }

        /// <summary>
        /// Rebuilds an operator combo. With no field, it is left empty and disabled; otherwise its
        /// items come from IndexLib.GetFieldOperators for the runtime type of the current value
        /// editor, so that editor must already match the new field.
        /// </summary>
        private void PopulateFieldOperators(string field, ComboBoxEdit op, IValueEditor value)
        {
            op.Properties.Items.Clear();
            op.SelectedIndex = -1;

            if (field == null)
                op.Enabled = false;
            else
            {
                op.Enabled = true;
                Type type = value.GetType();

                foreach (string item in IndexLib.GetFieldOperators(type))
                    op.Properties.Items.Add(item);
            }
        }

        /// <summary>
        /// Fills the entity-type combo for a relation name: "related to" offers contacts, companies
        /// and categories, and "member of" offers projects. A null name disables the combo; any
        /// other name leaves it enabled and empty.
        /// </summary>
        public void PopulateValueTypes(string field, ComboBoxEdit combo)
        {
            combo.Properties.Items.Clear();
            combo.SelectedIndex = -1;

            if (field == null)
                combo.Enabled = false;
            else
            {
                combo.Enabled = true;

                switch (field)
                {
                    case "related to":
                        {
                            combo.Properties.Items.Add(Entity.GetTypeNameLower(ResultType.Contacts));
                            combo.Properties.Items.Add(Entity.GetTypeNameLower(ResultType.Companies));
                            combo.Properties.Items.Add(Entity.GetTypeNameLower(ResultType.Categories));
                            break;
                        }
                    case "member of":
                        {
                            combo.Properties.Items.Add(Entity.GetTypeNameLower(ResultType.Projects));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Fills the entity combo with every entity of the chosen type, loaded again on each call
        /// and sorted with EntityItemComparer through an ArrayList. A null type disables the combo;
        /// a type with no case here leaves it enabled and empty.
        /// </summary>
        public void PopulateValueIds(string type, ComboBoxEdit combo)
        {
            combo.Properties.Items.Clear();
            combo.SelectedIndex = -1;

            if (type == null)
                combo.Enabled = false;
            else
            {
                combo.Enabled = true;
                IComparer comparer = new EntityItemComparer();
                switch (Entity.GetTypeEnumLower(type))
                {
                    case ResultType.Contacts:
                        {
                            IList<ContactItem> contacts = ContactDB.LoadAllContacts();
                            ArrayList sContacts = new ArrayList();
                            foreach (ContactItem item in contacts)
                            {
                                sContacts.Add(item);
                            }
                            sContacts.Sort(comparer);
                            foreach (ContactItem item in sContacts)
                                combo.Properties.Items.Add(item);
                            break;
                        }
                    case ResultType.Companies:
                        {
                            // Companies are limited to those owned by the current user; the other
                            // types load every item.
                            IList<CompanyItem> companys = CompanyDB.LoadAllCompaniesByOwnerId(UserDB.CurrentUser().Id);
                            ArrayList sCompanys = new ArrayList();
                            foreach (CompanyItem item in companys)
                            {
                                sCompanys.Add(item);
                            }
                            sCompanys.Sort(comparer);
                            foreach (CompanyItem item in sCompanys)
                                combo.Properties.Items.Add(item);
                            break;
                        }
                    case ResultType.Categories:
                        {
                            CategoryItem[] categorys = CategoryDB.ReadAll();
                            ArrayList sCategorys = new ArrayList();
                            // Categories are wrapped in CategoryItemWrapper before sorting, and
                            // the wrappers are what the combo holds.
                            foreach (CategoryItem item in categorys)
                                sCategorys.Add(new CategoryItemWrapper(item));
                            sCategorys.Sort(comparer);
                            foreach (CategoryItemWrapper item in sCategorys)
                                combo.Properties.Items.Add(item);
                            break;
                        }
                    case ResultType.Projects:
                        {
                            IList<ProjectItem> projects = ProjectDB.LoadAllProjects();
                            ArrayList sProjects = new ArrayList();
                            foreach (ProjectItem item in projects)
                                sProjects.Add(item);
                            sProjects.Sort(comparer);
                            foreach (ProjectItem item in sProjects)
                                combo.Properties.Items.Add(item);
                            break;
                        }
                }
            }
        }

        #endregion
    }
}
