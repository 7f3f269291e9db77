/*
 * Edits a list of search condition sets, showing each Condition as a tab page whose CtrlQuery is
 * bound to that same Condition instance. The list starts empty. SetConditions replaces it and
 * rebuilds every page, while the add and remove buttons change one page and the list together.
 * Other modules read and replace the list through the two registered search actions. ValueChanged
 * is raised after each add or remove and whenever a page's query reports a change, but not when
 * SetConditions rebuilds the pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTab;

using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Language;

using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Client.Search.Main
{
	/// <summary>
	/// 高级搜索的控件
	/// 
	/// 仅包含基本搜索条件，搜索按钮等放外面
	/// </summary>
	[Module( "Search.Modules.AdvancedSearch", AllowMultipleInstances= true )]
	public sealed class CtrlSearchAdvanced : BaseUserControl
	{
		public event EventHandler<EventArgs> ValueChanged;

		/// <summary>
		/// 条件
		/// </summary>
		private IList<Condition> _conditions;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private XtraTabControl xTabAdvanced;
		private SimpleButton btnRemoveCondition;
		private SimpleButton btnAddCondition;
		private MemoEdit memoEditTitle;

		/// <summary>
		/// InitializeComponent must run before InitControl, because UpdateLanguage writes to the
		/// controls that the designer code creates.
		/// </summary>
		public CtrlSearchAdvanced()
		{
			_conditions = new List<Condition>();
			InitializeComponent();
			InitControl();
			InitEvent();
			RegisterHandlers();
		}

		private void InitControl()
		{
			UpdateLanguage();
			// No condition set exists yet; the button is enabled once a page is selected.
			btnRemoveCondition.Enabled = false;
		}

		private void InitEvent()
		{
			xTabAdvanced.SelectedPageChanged += OnTabAdvancedSelectedPageChanged;
			btnAddCondition.Click += OnBtnAddConditionClick;
			btnRemoveCondition.Click += OnBtnRemoveConditionClick;

			LanguageService.LanguageChanged += OnLanguageChanged;
		}

		public override void RegisterHandlers()
		{
			AddSupportedAction( SearchActions.GetAdvancedSearchCondition, GetAdvancedSearchCondition, false );
			AddSupportedAction( SearchActions.SetAdvancedSearchCondition, SetAdvancedSearchCondition, false );
		}

		/// <summary>
		/// 创建默认条件
		/// </summary>
		public Condition CreateDefaultCondition()
		{
			// A new set is an AND group with result type Entity that holds two blank leaf
			// conditions.
			return new Condition {
				Type = ResultType.Entity,
				IsGroupCondition = true,
				GroupOperator = BinaryOperator.And,
				GroupConditions = new List<Condition> {
					new Condition {
						IsGroupCondition = false,
					},
					new Condition {
						IsGroupCondition = false,
					}
				}
			};
		}

		/// <summary>
		/// Hands out the list passed through FilterEmptyCondition, whereas GetConditions returns
		/// the stored list as it is.
		/// </summary>
		private EventArgs GetAdvancedSearchCondition( string action, object sender, EventArgs args )
		{
			return new AdvancedSearchConditionArgs( _conditions.FilterEmptyCondition() );
		}

		private EventArgs SetAdvancedSearchCondition( string action, object sender, EventArgs args )
		{
			// Any other argument type throws InvalidCastException here; a null or empty list still
			// ends up as one default set through SetConditions.
			var newArgs = (AdvancedSearchConditionArgs)args;
			SetConditions( newArgs.Conditions );

			return EventArgs.Empty;
		}

		/// <summary>
		/// 创建条件
		/// </summary>
		private void CreateConditions()
		{
			// Rebuilds every tab from _conditions. Tab captions are numbered from the running page
			// count, so set 1 comes first. The old pages are disposed with their queries.
			var oldPages = new List<XtraTabPage>( xTabAdvanced.TabPages );
			xTabAdvanced.TabPages.Clear();
			foreach( var oldPage in oldPages )
				oldPage.Dispose();

			foreach( var c in _conditions ) {
				var page = new XtraTabPage();
				// The number is computed before the page is added, so three conditions give tabs
				// 1, 2 and 3; each new page is selected, which leaves the last one active.
				page.Text = LanguageService.GetString( SearchStrings.SEARCH_SET_CONDITION, xTabAdvanced.TabPages.Count + 1 );

				var ctrlQuery = new CtrlQuery() {
					Condition = c,
					Dock = DockStyle.Fill
				};
				ctrlQuery.ValueChanged += OnCtrlQueryValueChanged;
				page.Controls.Add( ctrlQuery );
				xTabAdvanced.TabPages.Add( page );
				xTabAdvanced.SelectedTabPage = page;
			}
		}

		private void OnCtrlQueryValueChanged( object sender, EventArgs e )
		{
			if( ValueChanged != null )
				ValueChanged( this, EventArgs.Empty );
		}

		private void OnBtnAddConditionClick( object sender, EventArgs e )
		{
			this.SuspendLayout();

			var page = new XtraTabPage();
			// The caption is also copied into this control's own Text; with two pages open, the
			// new page is numbered 3.
			page.Text = this.Text = LanguageService.GetString( SearchStrings.SEARCH_SET_CONDITION, xTabAdvanced.TabPages.Count + 1 );

			var ctrlQuery = new CtrlQuery();
			var c = CreateDefaultCondition();
			_conditions.Add( c );
			ctrlQuery.Condition = c;
			ctrlQuery.Dock = DockStyle.Fill;
			page.Controls.Add( ctrlQuery );
			xTabAdvanced.TabPages.Add( page );
			xTabAdvanced.SelectedTabPage = page;
			ctrlQuery.ValueChanged += OnCtrlQueryValueChanged;

			this.ResumeLayout();

			if( ValueChanged != null )
				ValueChanged( this, EventArgs.Empty );
		}

		private void OnBtnRemoveConditionClick( object sender, EventArgs e )
		{
			this.SuspendLayout();

			// Assumes a page is selected and its first control is a CtrlQuery. The button is
			// enabled only while a page is selected.
			var ctrlQuery = (CtrlQuery)xTabAdvanced.SelectedTabPage.Controls[0];
			// The condition is read from the page's query before the page is removed, since it is
			// the only link back to the entry in _conditions.
			var c = ctrlQuery.Condition;

			xTabAdvanced.TabPages.Remove( xTabAdvanced.SelectedTabPage );
			// Selection falls back to the first remaining page rather than a neighbour, and with
			// no pages left it becomes null, the state in which OnTabAdvancedSelectedPageChanged
			// disables remove.
			xTabAdvanced.SelectedTabPage = xTabAdvanced.TabPages.Count == 0 ? null : xTabAdvanced.TabPages[0];

			_conditions.Remove( c );
			// Detaches the handler so the removed query no longer raises this control's
			// ValueChanged, and disposes the removed page with the query.
			ctrlQuery.ValueChanged -= OnCtrlQueryValueChanged;
			ctrlQuery.Parent.Dispose();

			this.ResumeLayout();

			if( ValueChanged != null )
				ValueChanged( this, EventArgs.Empty );
		}

		private void OnTabAdvancedSelectedPageChanged( object sender, TabPageChangedEventArgs e )
		{
			btnRemoveCondition.Enabled = xTabAdvanced.SelectedTabPage != null;
		}

		public void HideTitle()
		{
			memoEditTitle.BackColor = Color.Transparent;
			tableLayoutPanel.RowStyles[0].Height = 0F;
		}

		public void SetConditions( IList<Condition> conditions )
		{
			// The caller's list is kept by reference and not copied, so later adds and removes
			// change that list too. Null or empty input becomes one default set, so at least one
			// tab exists after this call.
			_conditions = conditions;
			if( _conditions == null || _conditions.Count == 0 ) {
				_conditions = new List<Condition> {
					CreateDefaultCondition()
				};
			}

			CreateConditions();
		}

		public IList<Condition> GetConditions()
		{
			return _conditions;
		}

		private void OnLanguageChanged( object sender, string newLanguage )
		{
			// LanguageChanged may arrive on a thread other than the one that created the control,
			// so the update is posted to the UI thread with BeginInvoke.
			if( InvokeRequired )
				BeginInvoke( (Action)UpdateLanguage );
			else
				UpdateLanguage();
		}

		/// <summary>
		/// Only the title and button texts are refreshed; existing tab captions keep the language
		/// they were created in.
		/// </summary>
		private void UpdateLanguage()
		{
			memoEditTitle.Text = LanguageService.GetString( SearchStrings.SEARCH_ADVANCED_PROMPT );
			btnAddCondition.Text = LanguageService.GetString( SearchStrings.SEARCH_ADD_CONDITION );
			btnRemoveCondition.Text = LanguageService.GetString( SearchStrings.SEARCH_REMOVE_CONDITION );
		}

		#region IDisposable 成员

		protected override void DisposeModule()
		{
			
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				// Unhooking from LanguageService stops a later language change from calling
				// UpdateLanguage on a disposed control.
				LanguageService.LanguageChanged -= OnLanguageChanged;

				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// Builds a three-row, two-column layout: an 80-pixel read-only title spanning both
		/// columns, a 40-pixel row with the add and remove buttons side by side, and the tab
		/// control filling the rest across both columns.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			tableLayoutPanel = new TableLayoutPanel();
			btnRemoveCondition = new SimpleButton();
			xTabAdvanced = new XtraTabControl();
			btnAddCondition = new SimpleButton();
			memoEditTitle = new MemoEdit();
			tableLayoutPanel.SuspendLayout();
			( (ISupportInitialize)xTabAdvanced ).BeginInit();
			( (ISupportInitialize)memoEditTitle.Properties ).BeginInit();
			this.SuspendLayout();

			tableLayoutPanel.ColumnCount = 2;
			tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
			tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
			tableLayoutPanel.Controls.Add( btnRemoveCondition, 1, 1 );
			tableLayoutPanel.Controls.Add( xTabAdvanced, 0, 2 );
			tableLayoutPanel.Controls.Add( btnAddCondition, 0, 1 );
			tableLayoutPanel.Controls.Add( memoEditTitle, 0, 0 );
			tableLayoutPanel.Dock = DockStyle.Fill;
			tableLayoutPanel.Location = new Point( 0, 0 );
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 3;
			tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 80F ) );
			tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 40F ) );
			tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 100F ) );
			tableLayoutPanel.Size = new Size( 829, 654 );
			tableLayoutPanel.TabIndex = 0;

			btnRemoveCondition.Location = new Point( 417, 83 );
			btnRemoveCondition.Name = "btnRemoveCondition";
			btnRemoveCondition.Size = new Size( 120, 23 );
			btnRemoveCondition.TabIndex = 5;

			tableLayoutPanel.SetColumnSpan( xTabAdvanced, 2 );
			xTabAdvanced.Dock = DockStyle.Fill;
			xTabAdvanced.Location = new Point( 3, 123 );
			xTabAdvanced.Name = "xTabAdvanced";
			xTabAdvanced.Size = new Size( 823, 528 );
			xTabAdvanced.TabIndex = 0;

			btnAddCondition.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnAddCondition.Location = new Point( 291, 83 );
			btnAddCondition.Name = "btnAddCondition";
			btnAddCondition.Size = new Size( 120, 23 );
			btnAddCondition.TabIndex = 4;

			tableLayoutPanel.SetColumnSpan( memoEditTitle, 2 );
			memoEditTitle.Dock = DockStyle.Fill;
			memoEditTitle.Location = new Point( 3, 3 );
			memoEditTitle.Name = "memoEditTitle";
			memoEditTitle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			memoEditTitle.Properties.ReadOnly = true;
			memoEditTitle.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
			memoEditTitle.Size = new Size( 823, 74 );
			memoEditTitle.TabIndex = 6;

			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( tableLayoutPanel );
			this.Name = "CtrlSearchAdvanced";
			this.Size = new Size( 829, 654 );
			tableLayoutPanel.ResumeLayout( false );
			( (ISupportInitialize)xTabAdvanced ).EndInit();
			( (ISupportInitialize)memoEditTitle.Properties ).EndInit();
			this.ResumeLayout( false );
		}
	}
}
