namespace Torvoza.Eip
{
    partial class FormScReturnStore
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormScReturnStore));
            this.dgGoodsDetail = new Torvoza.Controls.DevGridControl();
            this.gvGoodsDetail = new Torvoza.Controls.DevGridView();
            this.dgSizeDetail = new Torvoza.Controls.DevGridControl();
            this.gvSizeDetail = new Torvoza.Controls.DevGridView();
            this.txtReturnID = new DevExpress.XtraEditors.TextEdit();
            this.bteSupply_No = new Torvoza.Controls.SelectControl();
            this.txtManual_ID = new DevExpress.XtraEditors.TextEdit();
            this.deReturn_Date = new DevExpress.XtraEditors.DateEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.txtRemark = new DevExpress.XtraEditors.MemoEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.chkPosted = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnQuery = new DevExpress.XtraEditors.SimpleButton();
            this.reportControl1 = new Torvoza.Report.Core.ReportControl();
            this.scReturnStoreFilter1 = new ScReturnStoreFilter();
            this.goodsIntegrateInputer1 = new GoodsIntegrateInputer();
            this.xtraTabControl2 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgGoodsDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGoodsDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtReturnID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bteSupply_No.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManual_ID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deReturn_Date.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deReturn_Date.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemark.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPosted.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl2)).BeginInit();
            this.xtraTabControl2.SuspendLayout();
            this.xtraTabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.xtraTabControl2);
            this.xtraTabPage2.Controls.Add(this.goodsIntegrateInputer1);
            this.xtraTabPage2.Controls.Add(this.panelControl2);
            this.xtraTabPage2.Size = new System.Drawing.Size(840, 395);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 26);
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(846, 424);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.reportControl1);
            this.xtraTabPage1.Controls.Add(this.scReturnStoreFilter1);
            this.xtraTabPage1.Controls.Add(this.panel1);
            this.xtraTabPage1.Size = new System.Drawing.Size(840, 395);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.Images.SetKeyName(0, "First");
            this.imageList1.Images.SetKeyName(1, "Previous");
            this.imageList1.Images.SetKeyName(2, "Next");
            this.imageList1.Images.SetKeyName(3, "Last");
            this.imageList1.Images.SetKeyName(4, "New");
            this.imageList1.Images.SetKeyName(5, "Modify");
            this.imageList1.Images.SetKeyName(6, "Delete");
            this.imageList1.Images.SetKeyName(7, "Save");
            this.imageList1.Images.SetKeyName(8, "Cancel");
            this.imageList1.Images.SetKeyName(9, "Find");
            this.imageList1.Images.SetKeyName(10, "Print");
            this.imageList1.Images.SetKeyName(11, "Post");
            this.imageList1.Images.SetKeyName(12, "Exit");
            this.imageList1.Images.SetKeyName(13, "GoodsSize");
            this.imageList1.Images.SetKeyName(14, "无标题 (43).ico");
            this.imageList1.Images.SetKeyName(15, "Barcode");
            this.imageList1.Images.SetKeyName(16, "Copy");
            this.imageList1.Images.SetKeyName(17, "Export");
            this.imageList1.Images.SetKeyName(18, "Import");
            this.imageList1.Images.SetKeyName(19, "AssignSize");
            this.imageList1.Images.SetKeyName(20, "Disabled");
            this.imageList1.Images.SetKeyName(21, "Charge");
            // 
            // dgGoodsDetail
            // 
            this.dgGoodsDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgGoodsDetail.Location = new System.Drawing.Point(0, 0);
            this.dgGoodsDetail.MainView = this.gvGoodsDetail;
            this.dgGoodsDetail.Name = "dgGoodsDetail";
            this.dgGoodsDetail.Size = new System.Drawing.Size(834, 131);
            this.dgGoodsDetail.TabIndex = 6;
            this.dgGoodsDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvGoodsDetail});
            this.dgGoodsDetail.DataSourceChanged += new System.EventHandler(this.dgGoodsDetail_DataSourceChanged);
            // 
            // gvGoodsDetail
            // 
            this.gvGoodsDetail.AllowAddRow = true;
            this.gvGoodsDetail.AllowDeleteRow = true;
            this.gvGoodsDetail.AllowSetEditColumnColor = true;
            this.gvGoodsDetail.DisplayZeros = false;
            this.gvGoodsDetail.GridControl = this.dgGoodsDetail;
            this.gvGoodsDetail.IndicatorWidth = 40;
            this.gvGoodsDetail.Name = "gvGoodsDetail";
            this.gvGoodsDetail.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gvGoodsDetail.OptionsMenu.EnableColumnMenu = false;
            this.gvGoodsDetail.OptionsView.ShowGroupPanel = false;
            this.gvGoodsDetail.ShowDeleteMessage = true;
            this.gvGoodsDetail.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gvGoodsDetail_InitNewRow);
            this.gvGoodsDetail.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvGoodsDetail_FocusedRowChanged);
            this.gvGoodsDetail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvGoodsDetail_KeyDown);
            this.gvGoodsDetail.DoubleClick += new System.EventHandler(this.gvGoodsDetail_DoubleClick);
            this.gvGoodsDetail.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.gvGoodsDetail_ValidatingEditor);
            // 
            // dgSizeDetail
            // 
            this.dgSizeDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSizeDetail.Location = new System.Drawing.Point(0, 0);
            this.dgSizeDetail.MainView = this.gvSizeDetail;
            this.dgSizeDetail.Name = "dgSizeDetail";
            this.dgSizeDetail.Size = new System.Drawing.Size(834, 115);
            this.dgSizeDetail.TabIndex = 7;
            this.dgSizeDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSizeDetail});
            this.dgSizeDetail.DataSourceChanged += new System.EventHandler(this.dgSizeDetail_DataSourceChanged);
            // 
            // gvSizeDetail
            // 
            this.gvSizeDetail.AllowAddRow = true;
            this.gvSizeDetail.AllowDeleteRow = true;
            this.gvSizeDetail.AllowSetEditColumnColor = true;
            this.gvSizeDetail.DisplayZeros = false;
            this.gvSizeDetail.GridControl = this.dgSizeDetail;
            this.gvSizeDetail.IndicatorWidth = 40;
            this.gvSizeDetail.Name = "gvSizeDetail";
            this.gvSizeDetail.OptionsBehavior.Editable = false;
            this.gvSizeDetail.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gvSizeDetail.OptionsCustomization.AllowFilter = false;
            this.gvSizeDetail.OptionsCustomization.AllowGroup = false;
            this.gvSizeDetail.OptionsCustomization.AllowSort = false;
            this.gvSizeDetail.OptionsMenu.EnableColumnMenu = false;
            this.gvSizeDetail.OptionsView.ColumnAutoWidth = false;
            this.gvSizeDetail.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvSizeDetail.OptionsView.ShowFooter = true;
            this.gvSizeDetail.OptionsView.ShowGroupPanel = false;
            this.gvSizeDetail.ShowDeleteMessage = true;
            // 
            // txtReturnID
            // 
            this.txtReturnID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtReturnID.EnterMoveNextControl = true;
            this.txtReturnID.Location = new System.Drawing.Point(40, 3);
            this.txtReturnID.Name = "txtReturnID";
            this.txtReturnID.Properties.ReadOnly = true;
            this.txtReturnID.Size = new System.Drawing.Size(143, 20);
            this.txtReturnID.TabIndex = 0;
            // 
            // bteSupply_No
            // 
            this.bteSupply_No.CurrentRow = null;
            this.bteSupply_No.DataSource = null;
            this.bteSupply_No.Display = "";
            this.bteSupply_No.DisplayMember = "";
            this.bteSupply_No.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bteSupply_No.EditValue = "";
            this.bteSupply_No.EnterMoveNextControl = true;
            this.bteSupply_No.Location = new System.Drawing.Point(634, 3);
            this.bteSupply_No.Name = "bteSupply_No";
            this.bteSupply_No.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject1, "", null, null, true)});
            this.bteSupply_No.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.bteSupply_No.Separator = "/";
            this.bteSupply_No.Size = new System.Drawing.Size(143, 20);
            this.bteSupply_No.TabIndex = 3;
            this.bteSupply_No.Value = "";
            this.bteSupply_No.ValueMember = "";
            // 
            // txtManual_ID
            // 
            this.txtManual_ID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtManual_ID.EnterMoveNextControl = true;
            this.txtManual_ID.Location = new System.Drawing.Point(436, 3);
            this.txtManual_ID.Name = "txtManual_ID";
            this.txtManual_ID.Size = new System.Drawing.Size(143, 20);
            this.txtManual_ID.TabIndex = 2;
            // 
            // deReturn_Date
            // 
            this.deReturn_Date.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deReturn_Date.EditValue = null;
            this.deReturn_Date.EnterMoveNextControl = true;
            this.deReturn_Date.Location = new System.Drawing.Point(226, 3);
            this.deReturn_Date.Name = "deReturn_Date";
            this.deReturn_Date.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.deReturn_Date.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.deReturn_Date.Size = new System.Drawing.Size(143, 20);
            this.deReturn_Date.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 10;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.00062F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.00062F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.00062F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 24.99813F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.txtRemark, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label4, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.label3, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.label2, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.linkLabel1, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this.txtManual_ID, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.deReturn_Date, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.txtReturnID, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.bteSupply_No, 7, 0);
            this.tableLayoutPanel2.Controls.Add(this.chkPosted, 8, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(836, 78);
            this.tableLayoutPanel2.TabIndex = 1;
            this.tableLayoutPanel2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tableLayoutPanel2_MouseUp);
            // 
            // txtRemark
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.txtRemark, 7);
            this.txtRemark.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRemark.EditValue = "";
            this.txtRemark.EnterMoveNextControl = true;
            this.txtRemark.Location = new System.Drawing.Point(40, 28);
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(737, 44);
            this.txtRemark.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Right;
            this.label4.Location = new System.Drawing.Point(3, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 50);
            this.label4.TabIndex = 66;
            this.label4.Text = "备注";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Right;
            this.label3.Location = new System.Drawing.Point(375, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 25);
            this.label3.TabIndex = 65;
            this.label3.Text = "手工单号";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Location = new System.Drawing.Point(189, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 25);
            this.label2.TabIndex = 64;
            this.label2.Text = "日期";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 25);
            this.label1.TabIndex = 63;
            this.label1.Text = "单号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.linkLabel1.Location = new System.Drawing.Point(585, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(43, 25);
            this.linkLabel1.TabIndex = 62;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "供应商";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkPosted
            // 
            this.chkPosted.Location = new System.Drawing.Point(783, 3);
            this.chkPosted.Name = "chkPosted";
            this.chkPosted.Properties.Caption = "审核";
            this.chkPosted.Size = new System.Drawing.Size(48, 19);
            this.chkPosted.TabIndex = 61;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.tableLayoutPanel2);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(840, 82);
            this.panelControl2.TabIndex = 0;
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.dgGoodsDetail);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.dgSizeDetail);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(834, 251);
            this.splitContainerControl1.SplitterPosition = 115;
            this.splitContainerControl1.TabIndex = 1;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 363);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(840, 32);
            this.panel1.TabIndex = 22;
            // 
            // btnQuery
            // 
            this.btnQuery.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnQuery.Image = ((System.Drawing.Image)(resources.GetObject("btnQuery.Image")));
            this.btnQuery.Location = new System.Drawing.Point(0, 0);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 32);
            this.btnQuery.TabIndex = 18;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // reportControl1
            // 
            this.reportControl1.ColorIDFieldName = null;
            this.reportControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportControl1.EvenRowColor = System.Drawing.Color.Empty;
            this.reportControl1.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.Default;
            this.reportControl1.HideRemoveColumn = true;
            this.reportControl1.Location = new System.Drawing.Point(0, 0);
            this.reportControl1.Name = "reportControl1";
            this.reportControl1.OddRowColor = System.Drawing.Color.Empty;
            this.reportControl1.ShowColumnChooser = true;
            this.reportControl1.Size = new System.Drawing.Size(840, 261);
            this.reportControl1.TabIndex = 24;
            this.reportControl1.UnavailableRemoveColumnList = null;
            // 
            // scReturnStoreFilter1
            // 
            this.scReturnStoreFilter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.scReturnStoreFilter1.EnableIXtraResizeableControlInterfaceProxy = false;
            this.scReturnStoreFilter1.FilterData = null;
            this.scReturnStoreFilter1.FilterTable = null;
            this.scReturnStoreFilter1.Location = new System.Drawing.Point(0, 261);
            this.scReturnStoreFilter1.ModuleID = null;
            this.scReturnStoreFilter1.Name = "scReturnStoreFilter1";
            this.scReturnStoreFilter1.Size = new System.Drawing.Size(840, 102);
            this.scReturnStoreFilter1.TabIndex = 25;
            this.scReturnStoreFilter1.UserID = null;
            // 
            // goodsIntegrateInputer1
            // 
            this.goodsIntegrateInputer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.goodsIntegrateInputer1.Location = new System.Drawing.Point(0, 82);
            this.goodsIntegrateInputer1.Name = "goodsIntegrateInputer1";
            this.goodsIntegrateInputer1.Size = new System.Drawing.Size(840, 33);
            this.goodsIntegrateInputer1.TabIndex = 5;
            this.goodsIntegrateInputer1.UseBoxScan = false;
            // 
            // xtraTabControl2
            // 
            this.xtraTabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl2.Location = new System.Drawing.Point(0, 115);
            this.xtraTabControl2.Name = "xtraTabControl2";
            this.xtraTabControl2.SelectedTabPage = this.xtraTabPage3;
            this.xtraTabControl2.Size = new System.Drawing.Size(840, 280);
            this.xtraTabControl2.TabIndex = 6;
            this.xtraTabControl2.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage3});
            this.xtraTabControl2.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl2_SelectedPageChanged);
            // 
            // xtraTabPage3
            // 
            this.xtraTabPage3.Controls.Add(this.splitContainerControl1);
            this.xtraTabPage3.Name = "xtraTabPage3";
            this.xtraTabPage3.Size = new System.Drawing.Size(834, 251);
            this.xtraTabPage3.Text = "明细";
            // 
            // FormScReturnStore
            // 
            this.Appearance.ForeColor = System.Drawing.Color.Navy;
            this.Appearance.Options.UseFont = true;
            this.Appearance.Options.UseForeColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(846, 472);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.KeyPreview = true;
            this.Name = "FormScReturnStore";
            this.Text = ModuleName;
            this.Load += new System.EventHandler(this.FormScReturnBill_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormScReturnBill_KeyDown);
            this.Controls.SetChildIndex(this.xtraTabControl1, 0);
            this.xtraTabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgGoodsDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGoodsDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtReturnID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bteSupply_No.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManual_ID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deReturn_Date.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deReturn_Date.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemark.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPosted.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl2)).EndInit();
            this.xtraTabControl2.ResumeLayout(false);
            this.xtraTabPage3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Torvoza.Controls.DevGridControl dgGoodsDetail;
        private Torvoza.Controls.DevGridView gvGoodsDetail;
        private Torvoza.Controls.DevGridControl dgSizeDetail;
        private Torvoza.Controls.DevGridView gvSizeDetail;
        private DevExpress.XtraEditors.TextEdit txtReturnID;
        private Torvoza.Controls.SelectControl bteSupply_No;
        private DevExpress.XtraEditors.TextEdit txtManual_ID;
        private DevExpress.XtraEditors.DateEdit deReturn_Date;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.CheckEdit chkPosted;
        private System.Windows.Forms.Panel panel1;
        public DevExpress.XtraEditors.SimpleButton btnQuery;
        private Torvoza.Report.Core.ReportControl reportControl1;
        private ScReturnStoreFilter scReturnStoreFilter1;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private GoodsIntegrateInputer goodsIntegrateInputer1;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraEditors.MemoEdit txtRemark;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl2;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
    }
}
