/*
 * Edits and lists repair-return bills, each held as one DataSet with a main table, a goods-detail
 * table and a size-detail table, linked by ReturnID and ReturnGoodsID. The list tab shows bills in
 * reportControl1 through billListController and the filter control. Focusing a list row calls
 * ShowData, which reloads _DsMain from ScReturnStore.SelectByID and refreshes the bound header and
 * the two detail grids. Toolbar handlers wired in ToolbarSetting switch the form between Normal,
 * New and Edit through SetControlStatus, and Save, Post, Delete and Charge call ScReturnStore and
 * then reload. Goods come in by typing, scanning or barcode files, and labelViewer1 tracks labels
 * when it exists. Load must run before any handler that reads _BarManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using ReportManager;
using Regent;
using Regent.Common;
using Regent.Generic;

using Torvoza.Controls;
using Torvoza.Common;
using Torvoza.Core;
using Torvoza.Eip;
using Torvoza.Fgs.Agent;
using Torvoza.Report.Core;


using Torvoza.Eip.BillExchange;


namespace Torvoza.Eip
{
    public partial class FormScReturnStore : FormBillNormalEx
    {
        /// <summary>
        /// Overrides a base property and returns a fixed assembly name; it is paired with
        /// FindReportModuleID below.
        /// </summary>
        public override string FindReportDll
        {
            get { return "Torvoza.Fgs.DAL.Servicing"; }
        }

        /// <summary>
        /// Returns the fixed module ID string that goes with the assembly name in FindReportDll.
        /// </summary>
        public override string FindReportModuleID
        {
            get { return "Torvoza.Fgs.DAL.ScReturnStoreFind"; }
        }

        /// <summary>
        /// Write-only. The value is kept in _BillID, and FormScReturnBill_Load reads it once to add
        /// that bill to the list, focus it and open the edit tab. It has to be set before the form
        /// loads to have any effect.
        /// </summary>
        public string BillID
        {
            set
            {
                this._BillID = value;
            }
        }

        #region Field

        /// <summary>
        /// Created in ToolbarSetting during Load and null until then.
        /// reportControl1_FocusedRowChanged, btnQuery_Click and SetControlStatus all read it, so
        /// they depend on Load having run first.
        /// </summary>
        private ToolbarManager _BarManager = null;
        /// <summary>
        /// Language module key that LanguageManager uses for the charge prompt text and the
        /// size-grid captions.
        /// </summary>
        private string LanguageModuleID = "ExportGoods";
        /// <summary>
        /// Set to true together with _IsJzModify when the charge dialog picks price modification.
        /// </summary>
        private bool _IsJiZhang = false;
        /// <summary>
        /// True only while the prices of a charged bill are being changed. It lets CheckBeforeSave
        /// pass without checks, goes to BillCheckIsPosed and SetOperatorAndDate, and makes the size
        /// dialog use ViewState.Normal. Reset clears it after a save or a cancel.
        /// </summary>
        private bool _IsJzModify = false;
        /// <summary>
        /// Copied from CacheManager.MaxSizeCount in Load. It is the count used when adding size
        /// quantity columns in ShowData and when checking for empty detail rows.
        /// </summary>
        private int _MaxSizeCount = 0;
       

        /// <summary>
        /// 维修返仓单
        /// </summary>
        private const string MAINTABLE = "ScReturnStore";
        /// <summary>
        /// 维修返仓单明细
        /// </summary>
        private const string GOODDETAILTABLE = "ScReturnStoreGoods";
        /// <summary>
        /// 维修返仓单码量明细
        /// </summary>
        private const string SIZEDETAIL = "ScReturnStoreDetail";
        /// <summary>
        /// 维修返仓单ID字段的名字
        /// </summary>
        private const string BILLID = "ReturnID";
        /// <summary>
        /// 明细表ID字段的名称
        /// </summary>
        private const string GOODSDETAILID = "ReturnGoodsID";
        /// <summary>
        /// 当前控件所在的DLL名
        /// </summary>
        private const string FileName = "Torvoza.Eip.ScReturnStore.dll";
        /// <summary>
        /// 当前控件的模块名称，用于记录日志
        /// </summary>
        private const string ModuleName = "维修返仓";
        /// <summary>
        /// Key used for the print dropdown items and the print management form.
        /// </summary>
        private const string ModuleID = "ScReturnStore";
        /// <summary>
        /// An empty value means Load preselects no bill; any other value is a bill ID to open at
        /// load.
        /// </summary>
        private string _BillID = "";
        /// <summary>
        /// True only when the cached option "FindFromServerOfLocalNoHave" equals "1". Load copies
        /// it into goodsIntegrateInputer1.
        /// </summary>
        private bool findFromServerOfLocalNoHave = false;

        #endregion

        /// <summary>
        /// Working DataSet for the bill shown in the editor. The first ShowData call creates it as
        /// a copy and binds the header controls to its main table. Later calls copy data into the
        /// same tables instead of replacing them, so those bindings and the grid data sources stay
        /// attached.
        /// </summary>
        private DataSet _DsMain = null;

        /// <summary>
        /// InitializeComponent has to run first because every line below uses designer controls.
        /// The list controller gets this form and the report control so that its Query and
        /// BillListAddNewRow calls work on the list grid.
        /// </summary>
        public FormScReturnStore()
        {
            this.InitializeComponent();

            // Changing the focused bill in the list reloads the editor through ShowData.
            this.reportControl1.FocusedRowChanged += new ReportControl.FocusedRowChangedEvent(reportControl1_FocusedRowChanged);
     
            this.billListController.Bill = this;
            this.billListController.ReportControl = this.reportControl1;
            // Set on the controller in the constructor, before btnQuery_Click runs any query.
            this.billListController.IsAddSelectField = true;      
            // On close, the list controller's temporary data is dropped in
            // FormScReturnBill_FormClosing.
            this.FormClosing += new FormClosingEventHandler(FormScReturnBill_FormClosing);
            // Scans from the integrated inputer go to barcodeScan1_ScanCompleted, which adds the
            // scanned goods to the detail tables.
            this.goodsIntegrateInputer1.barcodeScan1.ScanCompleted += new System.EventHandler<System.EventArgs>(this.barcodeScan1_ScanCompleted);
        }

        /// <summary>
        /// ShowData("") loads the bill whose "单号" cell is focused in the list, or an empty ID when
        /// the list has no rows. The print-management items are then enabled to match the edit
        /// state. This reads _BarManager, so it relies on Load having created it.
        /// ToolbarCancel_Click also calls this handler directly.
        /// </summary>
        private void reportControl1_FocusedRowChanged(object sender, EventArgs e)
        {
            ShowData("");
            // 打印管理
            BusinessCommon.SetPrintManageButtonEnable(this.CurrentEditStatus, (PopupMenu)((BarButtonItem)this._BarManager.GetBarItem(ToolbarItems.Print)).DropDownControl);
        }

        #region ToolbarSetting
        /// <summary>
        /// Builds the standard toolbar, adds the Charge item relative to Find, and hooks every item
        /// to its handler. It also builds the print and export dropdowns, hides Find and applies
        /// access rights. Load calls it after labelViewer1 is set up, so the label-export check
        /// below sees the real result.
        /// </summary>
        private void ToolbarSetting()
        {
            this._BarManager = new ToolbarManager(this.barNavigation, this.imageList1, this.barStatus);
            this._BarManager.InitToolbarNormal();
            this._BarManager.InsertToolBarItem(ToolbarItems.Find, ToolbarItems.Charge);

            this._BarManager.GetBarItem(ToolbarItems.Save).ItemClick += new ItemClickEventHandler(this.ToolbarSave_Click);
            this._BarManager.GetBarItem(ToolbarItems.New).ItemClick += new ItemClickEventHandler(this.ToolbarNew_Click);
            this._BarManager.GetBarItem(ToolbarItems.Modify).ItemClick += new ItemClickEventHandler(this.ToolbarModify_Click);
            this._BarManager.GetBarItem(ToolbarItems.Delete).ItemClick += new ItemClickEventHandler(this.ToolbarDelete_Click);
            this._BarManager.GetBarItem(ToolbarItems.Cancel).ItemClick += new ItemClickEventHandler(this.ToolbarCancel_Click);
            this._BarManager.GetBarItem(ToolbarItems.Post).ItemClick += new ItemClickEventHandler(ToolbarPost_Click);
            this._BarManager.GetBarItem(ToolbarItems.Print).ItemClick += new ItemClickEventHandler(ToolbarPrintPreview_Click);
            this._BarManager.GetBarItem(ToolbarItems.Charge).ItemClick += new ItemClickEventHandler(ToolbarCharge_Click);
            this._BarManager.GetBarItem(ToolbarItems.Barcode).ItemClick += new ItemClickEventHandler(ToolbarBarcode_Click);

            PopupMenu pm = (PopupMenu)((BarButtonItem)this._BarManager.GetBarItem(ToolbarItems.Print)).DropDownControl;
            // Fills the print dropdown with items for this module. Preview items call
            // ToolbarPrintPreview_Click and the management item calls barButtonItem_ItemClick.
            BusinessCommon.InitButtonItemPrint(ModuleID, this._BarManager, new ItemClickEventHandler(this.ToolbarPrintPreview_Click), new ItemClickEventHandler(this.barButtonItem_ItemClick));

            this._BarManager.GetBarItem(ToolbarItems.Export).ItemClick += new ItemClickEventHandler(ToolbarVerticalExport_Click);
            // pm now refers to the export dropdown, and a label-export item is appended to it. The
            // handlers below are bound by position: link 0 for horizontal export, 1 for vertical
            // export and 2 for label export.
            pm = (PopupMenu)((BarButtonItem)this._BarManager.GetBarItem(ToolbarItems.Export)).DropDownControl;

            DevExpress.XtraBars.BarButtonItem barButtonItem = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem.Caption = "标签导出";
            pm.AddItem(barButtonItem);
            // Load leaves labelViewer1 null when InitLabelViewerControl returns null, and in that
            // case the label-export link is hidden.
            if (this.labelViewer1 == null)
                pm.ItemLinks[2].Visible = false;
            if (pm != null)
            {
                pm.ItemLinks[0].Item.ItemClick += new ItemClickEventHandler(ToolbarHorizontalExport_Click);
                pm.ItemLinks[1].Item.ItemClick += new ItemClickEventHandler(ToolbarVerticalExport_Click);
                pm.ItemLinks[2].Item.ItemClick += new ItemClickEventHandler(ToolbarLabelExport_Click);
            }

            // The Find item stays on the toolbar but is never shown.
            this._BarManager.GetBarItem(ToolbarItems.Find).Visibility = BarItemVisibility.Never;
            
            // General rights are looked up by the main table name. The Charge item is then
            // governed by its own right key, "jzScReturnStore".
            AccessRightManager.SetAccessRight(this._BarManager, MAINTABLE);
            // 记账权限
            this._BarManager.SetBarItemAccessRight(ToolbarItems.Charge, AccessRightManager.IsHaveRight("jzScReturnStore"));
        }
        #endregion

        /// <summary>
        /// Opens the print management form for this module. Afterwards it rebuilds the print
        /// dropdown so that changes made in that form show up in the menu.
        /// </summary>
        private void barButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            PrintManager.ShowBillPrintManageForm(ModuleID, ScReturnStore.GetPrintDataByID(""));
            BusinessCommon.InitButtonItemPrint(ModuleID, this._BarManager, new ItemClickEventHandler(this.ToolbarPrintPreview_Click), new ItemClickEventHandler(this.barButtonItem_ItemClick));
        }


        /// <summary>
        ///  删除
        /// </summary>
        private void ToolbarDelete_Click(object sender, ItemClickEventArgs e)
        {
            // PostEditor and UpdateCurrentRow commit any pending check-box edit in the list before
            // the "Select" rows are read. The single-bill branch runs on the edit tab (index 1) or
            // when zero or one rows are selected, and it deletes the bill shown in txtReturnID.
            this.reportControl1.GridView.PostEditor();
            this.reportControl1.GridView.UpdateCurrentRow();
            DataTable dt = this.reportControl1.DataSource;
            DataTable dtSelect = GenericCommon.GetDataTableSelectData(dt, "Select");
            string BillID = this.txtReturnID.Text;
            // 大于一个表示可以批量删除
            if (this.xtraTabControl1.SelectedTabPageIndex == 1 || 
                dtSelect.Rows.Count == 0 || 
                dtSelect.Rows.Count == 1)
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage(string.Empty, "PleaseConfirmIsDelete", "请确认是否删除？"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // When the posted check returns false, the bill is neither logged nor deleted.
                    if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, BillID, false))
                    {
                        return;
                    }
                    //写操作日志
                    BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "删除", BillID.Trim(), "");
                    // The log entry is written before the delete. Afterwards the list row with a
                    // matching "单号" is removed, and ShowData("") loads whatever the list now
                    // focuses.
                    ScReturnStore.DeleteByID(BillID, GlobalObject.UserID);

                    BusinessCommon.DeleteListRow(this.reportControl1.GridView, "单号", BillID);
                    this.ShowData("");
                }
            }
            else
            {
                // Batch branch, used on the list tab with two or more selected rows. Posted bills
                // are skipped without any notice, but the progress bar still advances for them and
                // the success message still appears. For example, with 5 selected and 2 posted, 3
                // are deleted and the bar reaches 5.
                if (XtraMessageBox.Show(LanguageManager.GetLanguage(string.Empty, "PleaseConfirmIsDelete", "请确认是否批量删除？"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    FormWaiting frmWating = null;
                    try
                    {
                        frmWating = new FormWaiting();
                        frmWating.Show();
                        frmWating.Refresh();
                        frmWating.ProgressBarLength = dtSelect.Rows.Count;

                        // The focused handle is restored by position after the re-query. Because
                        // rows were removed, that position can now point to a different bill.
                        int rowHandle = this.reportControl1.GridView.FocusedRowHandle;
                        foreach (DataRow rowOne in dtSelect.Rows)
                        {
                            BillID = ConvertService.ConvertToString(rowOne["单号"]);
                            if (!Generic.IsPosted(MAINTABLE, BILLID, BillID.Trim()))
                            {
                                //写操作日志
                                BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "删除", BillID.Trim(), "");
                                ScReturnStore.DeleteByID(BillID, GlobalObject.UserID);
                            }
                            frmWating.SetProgressValue();
                        }
                        XtraMessageBox.Show("批量删除成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.btnQuery_Click(null, null);
                        this.reportControl1.GridView.FocusedRowHandle = rowHandle;
                    }
                    finally
                    {
                        if (frmWating != null)
                        {
                            frmWating.Close();
                        }
                    }
                }
            }
        }

        #region ToolbarLabelExport_Click

        /// <summary>
        /// 标签导出事件
        /// </summary>
        private void ToolbarLabelExport_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Selects the last page of the detail tab control, then passes labelViewer1's data
            // source to BusinessCommon.LabelExport.
            this.xtraTabControl2.SelectedTabPageIndex = this.xtraTabControl2.TabPages.Count-1;
            DataTable data = this.labelViewer1.DataSource;
            BusinessCommon.LabelExport(data);
        }

        #endregion

        /// <summary>
        /// 记账按钮事件
        /// </summary>
        private void ToolbarCharge_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Result starts as Cancel, so any other dialog outcome does nothing. The active editor
            // localizer is saved and restored in finally, so the previous localizer is back after
            // the charge dialog even if Show throws. "No" charges the bill, and "Yes" switches to
            // price-only editing.
            DialogResult result = DialogResult.Cancel;
            DevExpress.Utils.Localization.XtraLocalizer<DevExpress.XtraEditors.Controls.StringId> activeLocalizer =
                DevExpress.XtraEditors.Controls.Localizer.Active;
            try
            {
                result = ChargeMessageBoxForm.Show(this, this.Text,
                    LanguageManager.GetLanguage(this.LanguageModuleID, "", "请选择修改价格, 或进行记账 !" + Environment.NewLine + "(注意: 记账后不允许再修改单据)"),
                    "jzScReturnStore");
            }
            finally
            {
                DevExpress.XtraEditors.Controls.Localizer.Active = activeLocalizer;
            }

            //记帐
            if (result == DialogResult.No)
            {
                GenericCommon.WriteTextLog("记账");
                // Charges the bill shown in txtReturnID, writes the log and reloads that bill.
                ScReturnStore.JiZhang(this.txtReturnID.Text, GlobalObject.UserID);
                //写操作日志
                BusinessCommon.RecordOperateLogData(0,
                    FileName, ModuleName, "记账", this.txtReturnID.Text.Trim(), "");
                this.ShowData(this.txtReturnID.Text.Trim());

            }
            ///修改价格
            else if (result == DialogResult.Yes)
            {
                // Both flags are set before ToolbarModify_Click runs, so its posted check receives
                // true for charge modification. After that, the date stays editable, only
                // UnitPrice stays editable in the goods grid, and rows can be neither added nor
                // deleted.
                _IsJzModify = true;
                _IsJiZhang = true;
                this.ToolbarModify_Click(null, null);
                this._BarManager.SetBarItemStatusChargeModify();
                this.deReturn_Date.Properties.ReadOnly = false;
                foreach (GridColumn gc in this.gvGoodsDetail.Columns)
                {
                    if (gc.FieldName != "UnitPrice")
                    {
                        gc.OptionsColumn.AllowEdit = false;
                    }
                }
                this.gvGoodsDetail.AllowAddRow = false;
                this.gvGoodsDetail.AllowDeleteRow = false;
                //写操作日志
                BusinessCommon.RecordOperateLogData(0,
                    FileName, ModuleName, "记账修改", this.txtReturnID.Text.Trim(), "");
            }
        }

        #region 条码扫描
        /// <summary>
        /// Does nothing in Normal state, and needs a supplier first. It reads a barcode file, then
        /// fetches label data for the label status GoodsLabelStatus_ScBackFactory and the chosen
        /// supplier. The returned rows are merged into the goods and size tables. DpPrice is filled
        /// in and UnitPrice is recalculated from plan prices.
        /// </summary>
        private void ToolbarBarcode_Click(object sender, ItemClickEventArgs e)
        {
            if (this.CurrentEditStatus != FormBill.EditStatus.Normal)
            {
                if (string.IsNullOrEmpty(this.bteSupply_No.Value))
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage(string.Empty, "", "请选择供应商"), string.Empty);
                    this.bteSupply_No.Focus();
                    return;
                }

                string errorMsg = "";
                DataSet ds = BusinessCommon.GetDataFromBacodeFile(string.Empty,false, ref errorMsg);
                // A null DataSet from the file reader ends the handler; errorMsg is passed on to
                // the batch lookup.
                if (ds == null)
                    return;
                DataSet dsGet = BusinessCommon.GetLabelDataByBatch(ds, "", "", false, false, false, false, errorMsg
                    , false, EipConstant.GoodsLabelStatus_ScBackFactory, this.bteSupply_No.Value);
                if (dsGet != null && dsGet.Tables[0].Rows.Count > 0)
                {
                    DataRow row = null;
                    DataRow rowSize = null;
                    bool isFlor = false;
                    BusinessCommon.BillGetDataByCJQ(this._DsMain.Tables[GOODDETAILTABLE], this._DsMain.Tables[SIZEDETAIL]
                        , dsGet.Tables["Table"], this.txtReturnID.Text, BILLID, GOODSDETAILID, ref row, ref rowSize
                        , ref isFlor, "DpPrice");
                    BusinessCommon.GetDpPriceByBatch("", "", this._DsMain.Tables[GOODDETAILTABLE]);
                    this.RecalPrice(dsGet.Tables["Table"]);

                    // Goods and size rows are already merged before this point. When ErrorInfo has
                    // rows, only the error grid is shown, and the label merge, the column lock and
                    // the log entry are skipped.
                    if (dsGet.Tables["ErrorInfo"].Rows.Count != 0)
                    {
                        GridViewerForm frm = new GridViewerForm(dsGet.Tables["ErrorInfo"]);
                        frm.FieldCaptionListStrings = "条码,数量,出错信息";
                        frm.FieldListStrings = "Barcode,Quantity,Message";
                        frm.ShowDialog();
                    }
                    else
                    {
                        // On success, labels are merged into labelViewer1 and the append fields
                        // are refreshed for every goods row. The goods columns are locked once
                        // labels exist, and the size grid is refreshed for the focused row.
                        this.labelViewer1.MergeDataSource(dsGet
                            , this._DsMain.Tables[GOODDETAILTABLE], _DsMain.Tables[SIZEDETAIL]
                            , GOODSDETAILID);
                        this.labelViewer1.AddRowsFromGoodsDetail(this.gvGoodsDetail.GetFocusedDataRow()
                            , this._DsMain.Tables[GOODDETAILTABLE], this._DsMain.Tables[SIZEDETAIL]
                            , GOODSDETAILID, false);

                        foreach (DataRow rowOne in this._DsMain.Tables[GOODDETAILTABLE].Rows)
                        {
                            this.labelViewer1.UpdateAppendFields(rowOne);
                        }
                        if (this.labelViewer1.IsHaveLabelRow())
                        {
                            this.SetGoodsDetailColumnsEdit();
                        }
                        this.gvGoodsDetail_FocusedRowChanged(null, null);

                        //写操作日志
                        BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "数据采集", this.txtReturnID.Text.Trim(), "");
                    }
                }
                else
                {
                    // dsGet can be null or have no rows. Errors are shown only when dsGet exists
                    // and its ErrorInfo table has rows.
                    if (dsGet != null && dsGet.Tables["ErrorInfo"].Rows.Count != 0)
                    {
                        GridViewerForm frm = new GridViewerForm(dsGet.Tables["ErrorInfo"]);
                        frm.FieldCaptionListStrings = "条码,数量,出错信息";
                        frm.FieldListStrings = "Barcode,Quantity,Message";
                        frm.ShowDialog();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// For each non-deleted goods row whose Goods_No appears in dtCalGoods, SetPrice is called
        /// with -1, which makes it read the plan price. For example, a goods row A100 that is found
        /// in the scanned table gets UnitPrice = MachiningPrice + MaterialPrice from A100's plan. A
        /// null dtCalGoods leaves every row unchanged.
        /// </summary>
        private void RecalPrice(DataTable dtCalGoods)
        {
            foreach (DataRow row in this._DsMain.Tables[GOODDETAILTABLE].Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                string goodsNo = GenericObject.ConvertToString(row["Goods_No"]);
                if (dtCalGoods != null)
                {
                    DataRow rowOne = GenericObject.GetDataRowByDataTableSelect(dtCalGoods, "Goods_No = '"
                        + goodsNo + "'");
                    if (rowOne == null)
                    {
                        continue;
                    }
                    this.SetPrice(row, goodsNo, decimal.MinusOne, decimal.MinusOne);
                }
            }
        }

        #region ToolbarNew_Click
        /// <summary>
        /// If no bill has been loaded yet, ShowData("") first creates _DsMain and its bindings,
        /// because the lines below use its tables. The main table is then reduced to one fresh row
        /// and the detail tables and labels are cleared. The placeholder text "新增状态" is what
        /// ToolbarSave_Click checks to swap in the ID returned by the service.
        /// </summary>
        private void ToolbarNew_Click(object sender, ItemClickEventArgs e)
        {
            this.bteSupply_No.CurrentRow = null;
            if (this._DsMain == null)
            {
                this.ShowData("");
            }
            this.xtraTabControl1.SelectedTabPageIndex = 1;
            this.CurrentEditStatus = FormBill.EditStatus.New;
            this.SetControlStatus(this.CurrentEditStatus);
            this._DsMain.Tables[MAINTABLE].Rows.Clear();
            DataRow row = this._DsMain.Tables[MAINTABLE].NewRow();
            this._DsMain.Tables[MAINTABLE].Rows.Add(row);
            this._DsMain.Tables[GOODDETAILTABLE].Clear();
            this._DsMain.Tables[SIZEDETAIL].Clear();
            if (this.labelViewer1 != null)
            {
                this.labelViewer1.Reset();
            }
            row["Operator"] = GlobalObject.UserID;
            row["Posted"] = false;
            this.txtReturnID.Text = "新增状态";
            // The bill date defaults to the server's date rather than the local clock.
            this.deReturn_Date.Text = new RegentServer().GetServerDateTime().ToShortDateString();
            // Starts an empty goods row; gvGoodsDetail_InitNewRow moves focus to its Goods_No
            // column.
            this.gvGoodsDetail.NewRow();
        }
        #endregion

        /// <summary>
        /// OnPost
        /// </summary>
        private void ToolbarPost_Click(object sender, ItemClickEventArgs e)
        {
            // Has the same two branches as delete: single bill on the edit tab or with zero or one
            // selected rows, and batch otherwise. Here the log is written after a successful Post,
            // not before.
            this.reportControl1.GridView.PostEditor();
            this.reportControl1.GridView.UpdateCurrentRow();
            DataTable dt = this.reportControl1.DataSource;
            DataTable dtSelect = GenericCommon.GetDataTableSelectData(dt, "Select");
            string billID = this.txtReturnID.Text;
            // 大于一个表示可以批量审核
            if (this.xtraTabControl1.SelectedTabPageIndex == 1 || 
                dtSelect.Rows.Count == 0 || 
                dtSelect.Rows.Count == 1)
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage(string.Empty, "PleaseConfirmIsPosted", "是否确认审核？"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, billID, false))
                    {
                        return;
                    }
                    // In the single-bill branch, a failing Post is reported with ExceptionHelper
                    // and the log entry is skipped. The batch branch has no catch, so the first
                    // failure ends the loop and the waiting form is closed in finally.
                    try
                    {
                        ScReturnStore.Post(billID, GlobalObject.UserID);
                        this.ShowData(billID);
                        BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "审核", billID.Trim(), "");
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.ShowMessage(
                               BusinessCommon.GetExceptionMessage(ex.Message),
                               LanguageManager.GetLanguage(string.Empty, "", "错误"), ex.ToString());
                    }
                }
            }
            else
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage(string.Empty, "PleaseConfirmIsPosted", "请确定是否批量审核？"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    FormWaiting frmWating = null;
                    try
                    {
                        frmWating = new FormWaiting();
                        frmWating.Show();
                        frmWating.Refresh();
                        frmWating.ProgressBarLength = dtSelect.Rows.Count;

                        int rowHandle = this.reportControl1.GridView.FocusedRowHandle;
                        foreach (DataRow rowOne in dtSelect.Rows)
                        {
                            billID = ConvertService.ConvertToString(rowOne["单号"]);
                            // Bills that are already posted are skipped, but the progress bar
                            // still advances for them.
                            if (!Generic.IsPosted(MAINTABLE, BILLID, billID.Trim()))
                            {
                                ScReturnStore.Post(billID, GlobalObject.UserID);
                                BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "审核", billID.Trim(), "");
                            }
                            frmWating.SetProgressValue();
                        }
                        XtraMessageBox.Show("批量审核成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.btnQuery_Click(null, null);
                        this.reportControl1.GridView.FocusedRowHandle = rowHandle;
                    }
                    finally
                    {
                        if (frmWating != null)
                        {
                            frmWating.Close();
                        }
                    }
                }
            }
        }

        #region ToolbarSave_Click
        /// <summary>
        /// PostEditor and EndCurrentEdit push pending grid and header edits into the tables before
        /// validation. Rows[0] of the main table is the header. In Edit state, the operator and
        /// date fields are updated, with the charge-modify flag passed along.
        /// </summary>
        private void ToolbarSave_Click(object sender, ItemClickEventArgs e)
        {
            this.gvGoodsDetail.PostEditor();
            this.BindingContext[this._DsMain.Tables[MAINTABLE]].EndCurrentEdit();

            if (!CheckBeforeSave())
            {
                return;
            }

            DataRow row = this._DsMain.Tables[MAINTABLE].Rows[0];
            bool isModify = false;
            if (this.CurrentEditStatus == FormBill.EditStatus.Edit)
            {
                isModify = true;
                BusinessCommon.SetOperatorAndDate(row, this._IsJzModify);
            }

            // 保存标签 
            BusinessControlComm.BillSetGoodsLabel(this._DsMain, this.labelViewer1);

            // AcceptChanges runs before the service call. As a result, rows marked Deleted are
            // removed from the tables, and every remaining row reaches Save in the Unchanged
            // state.
            this._DsMain.AcceptChanges();
            string IDNO = ScReturnStore.Save(this._DsMain, isModify, this.txtReturnID.Text, GlobalObject.UserID);
            // Only a new bill still shows the placeholder, and it then takes the ID from the
            // service. ShowData(IDNO) then reloads the saved bill into the editor.
            if (this.txtReturnID.Text.Trim() == "新增状态")
            {
                this.txtReturnID.Text = IDNO;
            }
            this.ShowData(IDNO);

            // 刷新报表数据源
            if (this.CurrentEditStatus == FormBill.EditStatus.New)
            {
                DataTable dtReturn = this.billListController.BillListAddNewRow(
                            this.DataSource,
                            IDNO,
                            BILLID,
                            new string[] { "单号", "手工单号", "供应商编号", "日期", "单据状态#审核" },
                            new object[] { IDNO, this.txtManual_ID.Text, this.bteSupply_No.Value, this.deReturn_Date.DateTime, this.chkPosted.Checked });
                if (dtReturn != null) this.DataSource = dtReturn;
                if (this.reportControl1.GridView.Columns["单号"] != null)
                    BusinessCommon.SetGirdViewFocusRow(this.reportControl1.GridView, "单号", IDNO);
            }

            this.CurrentEditStatus = FormBill.EditStatus.Normal;
            this.SetControlStatus(this.CurrentEditStatus);
            // Non-short-circuit OR: operator info is refreshed when the save was a normal edit or
            // a charge modification.
            if (this._IsJzModify | isModify)
                this.ShowOperatInfo();

            // Reset clears the charge-modify flag, so the next save goes through the full checks
            // in CheckBeforeSave.
            this.Reset();
            //写操作日志
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "保存", this.txtReturnID.Text.Trim(), "");
        }
        #endregion

        /// <summary>
        /// 提取查询数据
        /// </summary>
        private BillInfo GetBillData()
        {
            // Bundles the working DataSet with the table and field names used by this bill type,
            // so the shared export helpers can read it. The bill ID comes from the header text
            // box.
            BillInfo data = new BillInfo();
            data.DsMain = this._DsMain;
            data.BillDateFieldName = "Return_Date";
            data.BillIDFieldName = BILLID;
            data.BillID = this.txtReturnID.Text.Trim();
            data.GoodsDetailIDFieldName = GOODSDETAILID;
            data.GoodsDetailTableName = GOODDETAILTABLE;
            data.MainTableName = MAINTABLE;
            data.SizeDetailTableName = SIZEDETAIL;
            data.BillCaption = LanguageManager.GetLanguage(string.Empty, "", ModuleName);
            return data;
        }
 
        /// <summary>
        /// 单据竖着导出到EXCEL
        /// </summary>
        private void ToolbarVerticalExport_Click(object sender, ItemClickEventArgs e)
        {
            // Exports the bill data from GetBillData vertically.
            BillExchange.ExportHelper.BillExportVertical(this.GetBillData());
        }

        /// <summary>
        /// 单据横向导出到EXCEL
        /// </summary>
        private void ToolbarHorizontalExport_Click(object sender, ItemClickEventArgs e)
        {
            // Exports the same bill data horizontally.
            ExportHelper.BillExportHorz(this.GetBillData());
        }

        #region ToolbarPrintPreview_Click
        /// <summary>
        /// The report layout is read from PrintSchema\ReportSchema under the startup folder. When
        /// the DpPrice column is hidden in the goods grid, DpPrice is set to 0 in both detail
        /// tables, so the printout does not show the tag price. Further price fields are then
        /// hidden by user right, and the reprint state is updated before the preview.
        /// </summary>
        private void ToolbarPrintPreview_Click(object sender, ItemClickEventArgs e)
        {
            string path = Application.StartupPath + @"\PrintSchema\ReportSchema\ScReturnStore.repx";
            DataSet ds = ScReturnStore.GetPrintDataByID(this.txtReturnID.Text.Trim());

            if (!this.gvGoodsDetail.Columns["DpPrice"].Visible)
            {
                GenericCommon.SetDataTableFieldValue("DpPrice", 0, ds.Tables[GOODDETAILTABLE]);
                GenericCommon.SetDataTableFieldValue("DpPrice", 0, ds.Tables[SIZEDETAIL]);
            }
            Dictionary<string, List<string>> hideFieldList = new Dictionary<string, List<string>>();
            BusinessCommon.HidePriceFieldsValueByRightWhenPrint(ds, hideFieldList);  		
            BusinessCommon.BillPrintRePrintUpdate(ds, MAINTABLE, this.txtReturnID.Text);
            
            SizeManager.Preview(path, ds);
        }
        #endregion

        #region ToolbarCancel_Click
        /// <summary>
        /// After confirmation, RejectChanges reverts _DsMain to its state at the last
        /// AcceptChanges, which ShowData sets when it loads. Rows added for a new bill therefore
        /// disappear. The editor is then reloaded from the focused list row.
        /// </summary>
        private void ToolbarCancel_Click(object sender, ItemClickEventArgs e)
        {
            if (DevExpress.XtraEditors.XtraMessageBox.Show(
                "数据未保存，是否撤消？",
                "提示", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                this.bteSupply_No.CurrentRow = null;
                this._DsMain.RejectChanges();
                this.Reset();
                this.CurrentEditStatus = FormBill.EditStatus.Normal;
                this.SetControlStatus(this.CurrentEditStatus);
                this.reportControl1_FocusedRowChanged(null, null);
            }
        }
        #endregion

        #region ToolbarModify_Click
        /// <summary>
        /// The posted check gets _IsJzModify, so a charged bill can still enter Edit through the
        /// charge path. The edit tab is opened and focus goes to the manual number field.
        /// </summary>
        private void ToolbarModify_Click(object sender, ItemClickEventArgs e)
        {
            if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, this.txtReturnID.Text, this._IsJzModify))
            {
                return;
            }
            this.CurrentEditStatus = FormBill.EditStatus.Edit;
            this.SetControlStatus(this.CurrentEditStatus);
            this.xtraTabControl1.SelectedTabPageIndex = 1;
            this.txtManual_ID.Focus();
            //写操作日志
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "修改", txtReturnID.Text.Trim(), "");
        }
        #endregion

        /// <summary>
        /// Builds the toolbar's status bar. _BarManager has to exist first.
        /// </summary>
        private void InitStatusBar()
        {
            BusinessCommon.BillInitStatusBar(this._BarManager, this.barStatus, true);
        }

        /// <summary>
        /// Null until Load, and it stays null when InitLabelViewerControl returns null. Most uses
        /// in this class test for null first.
        /// </summary>
        private LabelViewer labelViewer1 = null;

        /// <summary>
        /// The order matters here. The label viewer is set up first so ToolbarSetting can hide
        /// label export. The toolbar has to exist before SetControlStatus, which calls _BarManager.
        /// _MaxSizeCount is set before any load through ShowData.
        /// </summary>
        private void FormScReturnBill_Load(object sender, EventArgs e)
        {
            this.labelViewer1 = BusinessControlComm.InitLabelViewerControl(this);
            if (labelViewer1 != null)
            {
                this.labelViewer1.gridView1.KeyDown += new KeyEventHandler(LabelViewerGridView1_KeyDown);
                this.labelViewer1.GetGoodsLabelData += new EventHandler<CommonCustomerEventArgs>(labelViewer1_GetGoodsLabelData);

                Dictionary<string, string> columnCaptionList = new Dictionary<string, string>();
                // The label grid gets an extra DpPrice column only when the tag price may be
                // shown.
                if (BusinessCommon.BillIsShowDpPrice())
                {
                    columnCaptionList.Add("DpPrice", "吊牌价");
                }
                this.labelViewer1.AppendFieldList = columnCaptionList;
            }

            this.ToolbarSetting();
            this.InitStatusBar();
            this.InitContextMenu();
			this._MaxSizeCount = CacheManager.MaxSizeCount;
            this.CurrentEditStatus = FormBill.EditStatus.Normal;
            this.SetData();
            this.SetControlStatus(this.CurrentEditStatus);
          
            // When a bill ID was given before load, a list row for it is added and focused. That
            // focus change goes through reportControl1_FocusedRowChanged, and the edit tab is
            // opened.
            if (this._BillID != "")
            {
                DataTable dt = this.billListController.BillListAddNewRow(
                    this.DataSource,
                    this._BillID,
                    BILLID,
                    new string[] { "单号", "手工单号", "供应商编号", "日期", "单据状态#审核" },
                    new object[] { this._BillID, this.txtManual_ID.Text, 
                        this.bteSupply_No.Value, this.deReturn_Date.DateTime, 
                        this.chkPosted.Checked });
                if (dt != null) this.DataSource = dt;
                if (this.reportControl1.GridView.Columns["单号"] != null) BusinessCommon.SetGirdViewFocusRow(this.reportControl1.GridView, "单号", this._BillID);
                this.xtraTabControl1.SelectedTabPageIndex = 1;
            }

            this.findFromServerOfLocalNoHave = CacheManager.GetOption("FindFromServerOfLocalNoHave") == "1";
            this.goodsIntegrateInputer1.FindFromServerOfLocalNoHave = this.findFromServerOfLocalNoHave;

            // The scanner is set to barcode-only mode with a forced label-status check, using the
            // same GoodsLabelStatus_ScBackFactory status as the batch barcode path.
            this.goodsIntegrateInputer1.barcodeScan1.OnlyBarcodeScan = true;
            this.goodsIntegrateInputer1.barcodeScan1.ForceCheckLabelStatus = true;
            this.goodsIntegrateInputer1.barcodeScan1.ScanType = Torvoza.Eip.BarcodeScan.ScanEnum.ByNeatcode;
            this.goodsIntegrateInputer1.barcodeScan1.ScanLabelStatus = EipConstant.GoodsLabelStatus_ScBackFactory;
        }

        /// <summary>
        /// The supplier list is fetched on a background worker, and the selector is filled when the
        /// worker completes, so Load returns before it is ready. Until then, bteSupply_No has no
        /// supplier data source.
        /// </summary>
        private void SetData()
        {
            BackgroundWorker backWorkerInitData = new BackgroundWorker();
            backWorkerInitData.DoWork += new DoWorkEventHandler(backWorkerInitData_DoWork);
            backWorkerInitData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backWorkerInitData_RunWorkerCompleted);
            backWorkerInitData.RunWorkerAsync();

            this.linkManager.Add(this.linkLabel1, this.bteSupply_No, LinkControlManager.LinkType.Supply);
            // OnlyLabelScan being true also makes businessControlComm_OpenSizeDetailFormEvent set
            // the size dialog to ViewState.Normal.
            this.goodsIntegrateInputer1.barcodeScan1.OnlyLabelScan = true;
        }

        /// <summary>
        /// 删除标签里的
        /// </summary>
        private void LabelViewerGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes each key press in the label grid, together with both detail tables and the
            // detail key, to DeleteRowsFromGoodsDetail.
            BusinessControlComm.DeleteRowsFromGoodsDetail(e, this._DsMain.Tables[GOODDETAILTABLE],
                this._DsMain.Tables[SIZEDETAIL], GOODSDETAILID, this.labelViewer1);
        }

        #region labelViewer1_GetGoodsLabelData

        /// <summary>
        /// A new bill has no real ID yet, so a fresh GUID is used as the lookup key instead of the
        /// placeholder text.
        /// </summary>
        private void labelViewer1_GetGoodsLabelData(object sender, CommonCustomerEventArgs e)
        {
            string billID = this.txtReturnID.Text;
            if (this.CurrentEditStatus == Torvoza.Controls.FormBill.EditStatus.New)
            {
                billID = Guid.NewGuid().ToString();
            }
            DataSet ds = ScReturnStore.SelectGoodsLabelDataByID(billID);
            this.labelViewer1.DataSource = ds.Tables[0];
        }

        #endregion

        #region BackWorker方法

        /// <summary>
        /// Runs on the worker thread and does not touch any control. The supplier table is wrapped
        /// in a DataSet and returned through e.Result.
        /// </summary>
        private void backWorkerInitData_DoWork(object sender, DoWorkEventArgs e)
        {
            DataTable dataSupplier = BusinessCommon.GetSupplierList(GlobalObject.UserID, true, null);
            DataSet dsret = GenericCommon.GetDataTableDataSet(dataSupplier);
            e.Result = dsret;
        }

        /// <summary>
        /// Started from the UI thread, so this runs back on it and can fill bteSupply_No from the
        /// first table of the worker result.
        /// </summary>
        private void backWorkerInitData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DataSet dsret = (DataSet)e.Result;
            BusinessCommon.InitSelectSupplier(GlobalObject.UserID, true, null, this.bteSupply_No, dsret.Tables[0]);
        }

        #endregion

        #region FormBillBaseTemplate_Load

        /// <summary>
        /// Saves and restores layout properties per form name and user for the list grid, the goods
        /// grid and the size grid. It also enables the picture display on the goods grid.
        /// </summary>
        private void InitContextMenu()
        {
            ContextMenuManager contextMenuSet = new ContextMenuManager(this.popupMenuContext, this);
            contextMenuSet.InitSavePropertis(this.Name, GlobalObject.UserID
                , new GridView[] { this.reportControl1.GridView, this.gvGoodsDetail, gvSizeDetail },
               new string[] { this.reportControl1.GridView.Name, this.gvGoodsDetail.Name, this.gvSizeDetail.Name });
            contextMenuSet.InitShowPicture(this.gvGoodsDetail);
        }

        #endregion

        #region gvGoodsDetail

        /// <summary>
        /// Filters the size grid to the focused goods row through ReturnGoodsID and refreshes its
        /// picture. The scan and barcode paths call it directly with null arguments.
        /// </summary>
        private void gvGoodsDetail_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            this.ShowDetail();
            BusinessControlComm.ShowPicture(true, this.gvGoodsDetail);
        }

        private void ShowDetail()
        {
            BusinessCommon.BillShowDetail(this.gvGoodsDetail, this.gvSizeDetail, GOODSDETAILID);
        }

        /// <summary>
        /// Only two columns get special handling. For Goods_No, a supplier must be chosen first, or
        /// the value is cleared. BillGoodsNoValidatingEditor then fills the goods row, and a false
        /// result stops here. After that, the first DpPrice from the retail price lookup is written
        /// to the focused row. For UnitPrice, the entered value is rounded through
        /// BillFormatPurchasePriceDecimal.
        /// </summary>
        private void gvGoodsDetail_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            DataRow row = gvGoodsDetail.GetFocusedDataRow();
            if (this.gvGoodsDetail.FocusedColumn.FieldName == "Goods_No")
            {
                if (this.bteSupply_No.Text.Trim() == "")
                {
                    BusinessCommon.ShowMessage("请输入店铺！", "");
                    e.Value = "";
                    return;
                }

                string goodsno = ConvertService.ConvertToString(e.Value);
                BusinessCommon business = new BusinessCommon();
                business.BillGoodsNoValidatingEditorEvent += new EventHandler<CommonCustomerEventArgs>(businessCommon_BillGoodsNoValidatingEditorEvent);
                if (!business.BillGoodsNoValidatingEditor(e, this.gvGoodsDetail, this._DsMain.Tables[GOODDETAILTABLE],
                    this._DsMain.Tables[SIZEDETAIL], txtReturnID.Text, BILLID, GOODSDETAILID, false, bteSupply_No.Value))
                {
                    return;
                }
              
                DataTable dataPrice = Price.GetPriceByRetail(goodsno, null, this.bteSupply_No.Value, null, "Goods_No,DpPrice");
                if (dataPrice != null && dataPrice.Rows.Count > 0)
                {
                    row["DpPrice"] = ConvertService.ConvertToDecimal(dataPrice.Rows[0]["DpPrice"]);
                }
                BusinessControlComm.ShowPicture(true, this.gvGoodsDetail);
            }
            else if (this.gvGoodsDetail.FocusedColumn.FieldName == "UnitPrice")
            {
                decimal price = ConvertService.ConvertToDecimal(e.Value);
                price = BusinessCommon.BillFormatPurchasePriceDecimal(price);
                e.Value = price;
            }
            
        }

        /// <summary>
        /// Subscribed in gvGoodsDetail_ValidatingEditor; its body is empty, so raising the event
        /// changes nothing here.
        /// </summary>
        void businessCommon_BillGoodsNoValidatingEditorEvent(object sender, CommonCustomerEventArgs e)
        {
            
        }

        /// <summary>
        /// Pressing Enter in the Goods_No column closes the editor. The column name is compared in
        /// lower case.
        /// </summary>
        private void gvGoodsDetail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && this.gvGoodsDetail.FocusedColumn.FieldName.ToLower() == "goods_no")
            {
                this.gvGoodsDetail.HideEditor();
            }
        }

        /// <summary>
        /// A double click on Quantity opens the size dialog. It is ignored while the goods grid has
        /// no data source.
        /// </summary>
        private void gvGoodsDetail_DoubleClick(object sender, EventArgs e)
        {
            if (this.dgGoodsDetail.DataSource == null) return;
            if (this.gvGoodsDetail.FocusedColumn.FieldName.Equals("Quantity"))
            {
                this.OpenSizeDetailForm();
            }
        }

        /// <summary>
        /// Before the size dialog opens, the handler below is attached so it can change the
        /// dialog's view state. When the dialog returns true and the scanner is in label-scan mode,
        /// label rows are added for the focused goods row.
        /// </summary>
        public void OpenSizeDetailForm()
        {
            BusinessControlComm businessControlComm = new BusinessControlComm();
            businessControlComm.OpenSizeDetailFormEvent += this.businessControlComm_OpenSizeDetailFormEvent;
            bool result = businessControlComm.OpenSizeDetailForm(this.gvGoodsDetail
                , this.gvSizeDetail, this._DsMain.Tables[SIZEDETAIL], this.CurrentEditStatus, GOODSDETAILID);

            if (result)
            {
                if (this.goodsIntegrateInputer1.barcodeScan1.IsLableScanMode())
                {
                    this.labelViewer1.AddRowsFromGoodsDetail(this.gvGoodsDetail.GetFocusedDataRow()
                        , this._DsMain.Tables[GOODDETAILTABLE]
                        , this._DsMain.Tables[SIZEDETAIL]
                        , GOODSDETAILID, false);
                }
            }
        }

        /// <summary>
        /// The size dialog is set to ViewState.Normal when labels already exist, when the scanner
        /// is label-only, or while prices of a charged bill are being changed.
        /// </summary>
        private void businessControlComm_OpenSizeDetailFormEvent(object sender, CommonCustomerEventArgs e)
        {
            if ((this.labelViewer1 != null && this.labelViewer1.IsHaveLabelRow()) 
                || this.goodsIntegrateInputer1.barcodeScan1.OnlyLabelScan || this._IsJzModify)
            {
                ((SizeDetailForm)e.Value).ViewState = ViewState.Normal;
            }
        }
        #endregion

        /// <summary>
        /// 重排初始状态
        /// </summary>
        private void Reset()
        {
            // Ends charge-modify mode so the next save is fully checked, and turns label-status
            // messages back on for the scanner.
            this._IsJzModify = false;
            this.goodsIntegrateInputer1.barcodeScan1.ShowCheckLabelStatusMsg = true;
        }

        #region ShowData
        /// <summary>
        /// The ID comes from the argument if given, otherwise from the focused list row's "单号", and
        /// otherwise it is empty when the list has no rows.
        /// </summary>
        private void ShowData(string id)
        {
            string ReturnID = "";
            if (!string.IsNullOrEmpty(id))
            {
                ReturnID = id;
            }
            else
            {
                if (this.reportControl1.GridView.RowCount > 0)
                {
                    ReturnID = ConvertService.ConvertToString(this.reportControl1.GridView.GetFocusedRowCellValue("单号"));
                }
            }
            DataSet ds = ScReturnStore.SelectByID(ReturnID);

            // On the first call the service DataSet is copied and the header is bound to it. On
            // later calls only the first main row is copied into the existing table, with a row
            // added if none exists, or the main rows are cleared when the service returns none.
            // This keeps the header bindings on the same DataTable.
            if (this._DsMain == null || this._DsMain.Tables[MAINTABLE] == null)
            {
                this._DsMain = ds.Copy();
                this.SetDataBinding();
            }
            else
            {
                if (ds.Tables[MAINTABLE].Rows.Count > 0)
                {
                    if (this._DsMain.Tables[MAINTABLE].Rows.Count == 0)
                    {
                        DataRow row = this._DsMain.Tables[MAINTABLE].NewRow();
                        this._DsMain.Tables[MAINTABLE].Rows.Add(row);
                    }
                    GenericCommon.CopyDataRow(this._DsMain.Tables[MAINTABLE].Rows[0]
                        , ds.Tables[MAINTABLE].Rows[0]);
                }
                else
                {
                    this._DsMain.Tables[MAINTABLE].Rows.Clear();
                }
            }

            this.ShowOperatInfo();
            // Adds size quantity columns up to _MaxSizeCount. DpAmount is added once as a computed
            // column; for example, DpPrice 99.5 with Quantity 3 gives 298.5. It is added before
            // the grid's DataSource is set, so dgGoodsDetail_DataSourceChanged can find it.
            BusinessCommon.BillDetailTableAppendQtyColumn(this._DsMain.Tables[SIZEDETAIL], this._MaxSizeCount);
            if (!_DsMain.Tables[GOODDETAILTABLE].Columns.Contains("DpAmount"))
            {
                _DsMain.Tables[GOODDETAILTABLE].Columns.Add("DpAmount", typeof(decimal), "DpPrice * Quantity");
            }
            if (_DsMain.Tables[GOODDETAILTABLE].Columns.Contains("size_class"))
            {
                // The rename makes the column match the "Size_Class" caption key used in
                // dgGoodsDetail_DataSourceChanged.
                _DsMain.Tables[GOODDETAILTABLE].Columns["size_class"].ColumnName = "Size_Class";
            }

            // The detail tables are cleared and merged rather than replaced, so the same DataTable
            // objects stay bound to the grids.
            this._DsMain.Tables[GOODDETAILTABLE].Clear();
            this._DsMain.Tables[GOODDETAILTABLE].Merge(ds.Tables[GOODDETAILTABLE]);
            this.dgGoodsDetail.DataSource = this._DsMain.Tables[GOODDETAILTABLE];
            this._DsMain.Tables[SIZEDETAIL].Clear();
            this._DsMain.Tables[SIZEDETAIL].Merge(ds.Tables[SIZEDETAIL]);
            this.dgSizeDetail.DataSource = this._DsMain.Tables[SIZEDETAIL];
            if (this.labelViewer1 != null)
            {
                this.labelViewer1.Reset();
            }
            // The label viewer is reset, and its data is reloaded if its tab is selected.
            // AcceptChanges then makes the loaded data the baseline that ToolbarCancel_Click
            // reverts to.
            this.xtraTabControl2_SelectedPageChanged(null, null);
            this._DsMain.AcceptChanges();
        }
        #endregion

        private void xtraTabControl2_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // Acts only when the selected detail page is named "xtraTabPageLableViewer" and the
            // label viewer is not yet initialised. Its labels are then loaded for the current bill
            // ID.
            if (this.xtraTabControl2.SelectedTabPage.Name.Equals("xtraTabPageLableViewer", StringComparison.OrdinalIgnoreCase))
            {
                if (!this.labelViewer1.IsInit)
                {
                    DataSet ds = ScReturnStore.SelectGoodsLabelDataByID(this.txtReturnID.Text);
                    this.labelViewer1.DataSource = ds.Tables[0];
                }
            }
        }

        #region SetDataBinding

        /// <summary>
        /// Binds the header controls to table 0 of _DsMain. ShowData calls it only when it creates
        /// _DsMain. Binding the same control property a second time makes WinForms throw.
        /// </summary>
        private void SetDataBinding()
        {
            DataTable dtMain = this._DsMain.Tables[0];
            this.txtReturnID.DataBindings.Add("EditValue", dtMain, BILLID);
            this.deReturn_Date.DataBindings.Add("EditValue", dtMain, "Return_Date");
            this.txtManual_ID.DataBindings.Add("EditValue", dtMain, "Manual_ID");
            // The supplier selector takes its shown text from Supply_Abv and its value from
            // Supply_No.
            this.bteSupply_No.DataBindings.Add("Display", dtMain, "Supply_Abv");
            this.bteSupply_No.DataBindings.Add("Value", dtMain, "Supply_No");
            this.txtRemark.DataBindings.Add("EditValue", dtMain, "Remark");
            this.chkPosted.DataBindings.Add("EditValue", dtMain, "Posted");
        }

        #endregion

        #region ShowOperatInfo
        /// <summary>
        /// 显示操作员信息，(如制单人、修改人、审核人)
        /// </summary>
        private void ShowOperatInfo()
        {
            // Shows the operator fields of the main table in the toolbar status area for the
            // current edit state.
            BusinessCommon.BillShowOperatInfo(this._BarManager, this._DsMain.Tables[MAINTABLE], this.CurrentEditStatus);
        }
        #endregion

        #region SetControlStatus
        /// <summary>
        /// 设置控件状态
        /// </summary>
        private void SetControlStatus(FormBill.EditStatus currentEditStatus)
        {
            // Normal makes the controls read-only, while Edit and New make them editable. In OEM
            // version mode the supplier selector stays read-only even when editing. The toolbar
            // item states are updated last, so _BarManager must exist.
            switch (currentEditStatus)
            {
                case FormBill.EditStatus.Normal:
                    this.SetControlStatus(false);
                    break;
                case FormBill.EditStatus.Edit:
                    this.SetControlStatus(true);
                     if (GlobalObject.VersionMode == Torvoza.Common.VersionMode.OEM) GenericCommon.SetButtonEditReadOnly(bteSupply_No, true);
                    break;
                case FormBill.EditStatus.New:
                    this.SetControlStatus(true);
                    if (GlobalObject.VersionMode == Torvoza.Common.VersionMode.OEM) GenericCommon.SetButtonEditReadOnly(bteSupply_No, true);
                    break;
                default:
                    break;
            }
            this._BarManager.SetBarItemStatus(currentEditStatus);
        }

        /// <summary>
        /// Header controls switch edit mode except those in ctlbutEdit. The list and the query
        /// button are disabled while editing, because a list focus change would call ShowData and
        /// replace the data being edited.
        /// </summary>
        private void SetControlStatus(bool edit)
        {
            Control[] ctlbutEdit = new Control[] { this.chkPosted, this.dgGoodsDetail, this.dgSizeDetail, this.txtReturnID, 
                this.reportControl1, this.goodsIntegrateInputer1, scReturnStoreFilter1 };
            GenericCommon.SetControlStatus(this.tableLayoutPanel2.Controls, edit, ctlbutEdit);
            this.gvGoodsDetail.OptionsBehavior.Editable = edit;
            this.reportControl1.Enabled = !edit;
            this.btnQuery.Enabled = !edit;
            this.goodsIntegrateInputer1.SetControlStatus(edit);
        }
        #endregion

        #region barcodeScan1_ScanCompleted
        /// <summary>
        /// For label scans, a positive quantity is rejected when the label is already recorded for
        /// this bill type and ID. A negative quantity is rejected when the label may not go
        /// negative. Both cases cancel the scan by setting Cancel on the event args.
        /// </summary>
        private void barcodeScan1_ScanCompleted(object sender, EventArgs e)
        {
            if (this.labelViewer1 != null && this.goodsIntegrateInputer1.barcodeScan1.IsLabelScan)
            {
                string billid = this.txtReturnID.Text;
                if (this.goodsIntegrateInputer1.barcodeScan1.Quantity > 0
                    && this.labelViewer1.IsLabelExist(this.goodsIntegrateInputer1.barcodeScan1.Barcode, "维修返仓单", billid))
                {
                    (e as CommonCustomerEventArgs).Cancel = true;
                    return;
                }
                if (this.goodsIntegrateInputer1.barcodeScan1.Quantity < 0
                    && !this.labelViewer1.IsLabelCanNegative(this.goodsIntegrateInputer1.barcodeScan1.Barcode, "维修返仓单", billid))
                {
                    (e as CommonCustomerEventArgs).Cancel = true;
                    return;
                }
            }
            DataRow row = null;
            DataRow rowDetail = null;
            bool isFlor = false;
            string goodsNo = this.goodsIntegrateInputer1.barcodeScan1.GetScanGoodsNo();
            // A scan is dropped when no supplier is chosen or the goods fail the supplier check.
            // Empty detail rows are then checked before the scanned row is merged.
            if (!CheckInputGoods(goodsNo)) return;
            BusinessCommon.BillCheckEmptyRows(this._DsMain.Tables[GOODDETAILTABLE], this._DsMain.Tables[SIZEDETAIL], GOODSDETAILID, this._MaxSizeCount);

            BusinessCommon.BillGetDataByBarcodeScan(this._DsMain.Tables[GOODDETAILTABLE]
                            , this._DsMain.Tables[SIZEDETAIL], this.goodsIntegrateInputer1.barcodeScan1.Row
                            , this.goodsIntegrateInputer1.barcodeScan1.IsByNeatCodeScan
                        , this.txtReturnID.Text, BILLID, GOODSDETAILID
                            , ref row, ref rowDetail, ref isFlor);
            // Focus moves to the goods row the scan affected, which refreshes the size grid
            // through gvGoodsDetail_FocusedRowChanged.
            if (row != null)
            {
                this.gvGoodsDetail.FocusedRowHandle = this.gvGoodsDetail.GetRowHandle(_DsMain.Tables[GOODDETAILTABLE].Rows.IndexOf(row));
            }
            // When isFlor is set, DpPrice is taken from the scan and UnitPrice is set from the
            // plan price through SetPrice.
            if (isFlor)
            {
                row["DpPrice"] = this.goodsIntegrateInputer1.barcodeScan1.GetScanGoodsDpPrice();
                this.SetPrice(row, GenericObject.ConvertToString(row["Goods_No"]), decimal.MinusOne, decimal.MinusOne);
            }
            // For a label scan, the scanned labels are merged and the goods columns are locked. In
            // label-scan mode without a label, label rows are built from the goods row instead.
            if (this.goodsIntegrateInputer1.barcodeScan1.IsLabelScan)
            {
                this.labelViewer1.MergeDataSource(this.goodsIntegrateInputer1.barcodeScan1.DtLable);
                this.SetGoodsDetailColumnsEdit();
                this.labelViewer1.UpdateAppendFields(row);
            }
            else
            {
                if (this.goodsIntegrateInputer1.barcodeScan1.IsLableScanMode())
                {
                    this.labelViewer1.AddRowsFromGoodsDetail(row
                        , this._DsMain.Tables[GOODDETAILTABLE]
                        , this._DsMain.Tables[SIZEDETAIL], GOODSDETAILID, false);
                }
            }
        }
        #endregion

        #region SetPrice

        /// <summary>
        /// A priceInput of -1 means the price is looked up instead of taken from the argument. Both
        /// callers in this class pass -1. The plan price is MachiningPrice plus MaterialPrice from
        /// the first plan row, for example 30 + 12.5 = 42.5, and 0 when there is no plan. The
        /// result is rounded through BillFormatPurchasePriceDecimal.
        /// </summary>
        private void SetPrice(DataRow currentRow, string goodsNo, decimal priceInput, decimal discountInput)
        {
            decimal price = 0;
           
            DataTable dtTempPlan = null;
            if (priceInput != decimal.MinusOne)
            {
                price = priceInput;
            }
            else
            {
                dtTempPlan = Plan.SelectPlanByGoodsNo(goodsNo);
                if (dtTempPlan != null && dtTempPlan.Rows.Count > 0)
                {
                    price = ConvertService.ConvertToDecimal(dtTempPlan.Rows[0]["MachiningPrice"])
                        + ConvertService.ConvertToDecimal(dtTempPlan.Rows[0]["MaterialPrice"]);
                }
            }
            currentRow["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(price);
        }

        #endregion

        #region SetGoodsDetailColumnsEdi
        /// <summary>
        /// 设置明细表的标签信息
        /// </summary>
        private void SetGoodsDetailColumnsEdit()
        {
            // Does nothing when the form has no label viewer. Otherwise Explain and UnitPrice are
            // passed to GridViewSetColumnsEdit with true, and adding or deleting goods rows is
            // switched off.
            if (this.labelViewer1 == null)
            {
                return;
            }
            BusinessCommon.GridViewSetColumnsEdit(this.gvGoodsDetail, new string[] { "Explain", "UnitPrice" }, true);
            gvGoodsDetail.AllowAddRow = false;
            gvGoodsDetail.AllowDeleteRow = false;
        }
        #endregion

        /// <summary>
        /// Requires a non-blank supplier value and then runs the goods-supplier check on the goods
        /// grid. A false result from either check stops the scan.
        /// </summary>
        private bool CheckInputGoods(string goodsNo)
        {
            if (string.IsNullOrWhiteSpace(this.bteSupply_No.Value))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "请选择供应商！"), "");
                this.bteSupply_No.Focus();
                return false;
            }

            if (!BusinessCommon.BillCheckGoodsSuppier(goodsNo, this.bteSupply_No.Value, this.gvGoodsDetail))
            {
                return false;
            }

            return true;
        }
        #region btnQuery_Click
        /// <summary>
        /// Runs the list query with the filter control's conditions and refreshes the
        /// print-management items. It restores the saved list layout and links the "供应商编号" column
        /// to supplier details. Batch delete and batch post call it to refresh the list.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            this.billListController.Query(this.scReturnStoreFilter1.GetFilter());
            // 打印管理
            BusinessCommon.SetPrintManageButtonEnable(this.CurrentEditStatus, (PopupMenu)((BarButtonItem)this._BarManager.GetBarItem(ToolbarItems.Print)).DropDownControl);
            // 设置报表属性
            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID, this.reportControl1.GridView, this.reportControl1.GridView.Name);
            string[] columnNameArr = new string[] {"供应商编号" };
            this.linkManager.Add(this.reportControl1.GridView, new LinkControlManager.LinkType[] {LinkControlManager.LinkType.Supply }, columnNameArr, Color.Black);
        }
        #endregion

        private void tableLayoutPanel2_MouseUp(object sender, MouseEventArgs e)
        {
            // A right click on the header panel shows the context menu, except in design mode or
            // when ShowContextMenu is false.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (!this.DesignMode && this.ShowContextMenu)
                {
                    this.popupMenuContext.ShowPopup(Control.MousePosition);
                }
            }
        }

        #region CheckBeforeSave
        /// <summary>
        /// 保存前的检查
        /// </summary>
        private bool CheckBeforeSave()
        {
            // In charge-modify mode every check is skipped. Otherwise the checks run in order:
            // supplier set, date not after now, date not before the supplier's stock date, and
            // detail not empty. The first failure stops the save.
            if (this._IsJzModify)
            {
                return true;
            }

            if (this.bteSupply_No.Value == "")
            {
                XtraMessageBox.Show("店铺编号为空，不允许保存。", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.bteSupply_No.Focus();
                return false;
            }

            // CheckBillDateOverNow returns true when the date is too late, and that blocks the
            // save.
            if (BusinessCommon.CheckBillDateOverNow(this.deReturn_Date.DateTime))
            {
                return false;
            }
            if (!BusinessCommon.CheckBillDateStockDate(this.deReturn_Date.DateTime, this.bteSupply_No.Value))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("单据日期不能小于结存日期", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.deReturn_Date.Focus();
                return false;
            }

            if (BusinessCommon.BillCheckEmptyRows(this._DsMain.Tables[GOODDETAILTABLE], 
                this._DsMain.Tables[SIZEDETAIL], GOODSDETAILID, this._MaxSizeCount))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请输入明细资料", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }
        #endregion

        private void FormScReturnBill_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees keys before its controls. Every key goes to
            // SwitchInput. F8 switches the size panel between hidden (Panel1 only) and shown, and
            // F7 toggles the goods inputer.
            this.goodsIntegrateInputer1.SwitchInput(e);
            if (e.KeyCode == Keys.F8)
            {
                if (this.splitContainerControl1.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Panel1)
                {
                    this.splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
                }
                else
                {
                    this.splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
                }
            }
            else if (e.KeyCode == Keys.F7)
            {
                if (this.goodsIntegrateInputer1.Visible) this.goodsIntegrateInputer1.Visible = false;
                else this.goodsIntegrateInputer1.Visible = true;
            }
        }

        #region Grid属性设置

        /// <summary>
        /// Fires when ShowData assigns the goods table. The saved layout and the captions are
        /// applied first. Only Goods_No, Explain and UnitPrice are then left editable. Quantity and
        /// DpAmount show sums, and DpAmount is shown only when DpPrice is shown.
        /// </summary>
        private void dgGoodsDetail_DataSourceChanged(object sender, EventArgs e)
        {
            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID, this.gvGoodsDetail, this.gvGoodsDetail.Name);
            Dictionary<string, string> captionDictionary = new Dictionary<string, string>()
            {
                {"Goods_No","货号"},
                {"Goods_Name","货品名称"},
                {"DpPrice", "吊牌价"},
                {"Quantity","数量"},
                {"DpAmount", "吊牌额"},
                {"UnitPrice","采购价"},
                {"Item","项目"},
                {"Size_Class","尺码类别"},
                {"Explain","说明"}
            };
            LanguageManager.GridViewSetCaption(this.gvGoodsDetail, "", captionDictionary, true);
            foreach (GridColumn column in this.gvGoodsDetail.Columns)
            {
                if (column.FieldName == "Goods_No" || column.FieldName == "Explain" || column.FieldName == "UnitPrice")
                {
                    column.OptionsColumn.AllowEdit = true;
                }
                else { column.OptionsColumn.AllowEdit = false; }
            }
            this.gvGoodsDetail.Columns["Quantity"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            this.gvGoodsDetail.Columns["DpAmount"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            this.gvGoodsDetail.Columns.ColumnByFieldName("DpPrice").Visible = BusinessCommon.BillIsShowDpPrice();
            this.gvGoodsDetail.Columns.ColumnByFieldName("DpAmount").Visible = this.gvGoodsDetail.Columns.ColumnByFieldName("DpPrice").Visible;
        }

        private void dgSizeDetail_DataSourceChanged(object sender, EventArgs e)
        {
            // Applies the saved layout and the captions, sums Quantity, and hides AutoID and the
            // link key before fitting the column widths.
            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID, this.gvSizeDetail, this.gvSizeDetail.Name);
            LanguageManager.GridViewSetCaption(this.gvSizeDetail, LanguageModuleID, new string[] { "ColorID", "Color", "Long", "Quantity" }, new string[] { "颜色编号", "颜色说明", "内长", "数量" });
            this.gvSizeDetail.Columns["Quantity"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            this.gvSizeDetail.Columns["AutoID"].Visible = false;
            this.gvSizeDetail.Columns[GOODSDETAILID].Visible = false;
            GenericCommon.GridViewBestFitColumns(this.gvSizeDetail);
        }
        #endregion

        private void gvGoodsDetail_InitNewRow(object sender, InitNewRowEventArgs e)
        {
            // A new goods row starts at Goods_No, whose validation fills in the rest of the row.
            this.gvGoodsDetail.FocusedColumn = this.gvGoodsDetail.Columns["Goods_No"];
        }

        /// <summary>
        /// Created when the field is initialised, so it exists before the constructor assigns Bill
        /// and ReportControl to it.
        /// </summary>
        private BillListController billListController = new BillListController();
        private LinkControlManager linkManager = new LinkControlManager();
  
        private void FormScReturnBill_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Drops the list controller's temporary data when the form closes.
            this.billListController.DropTempData();
        }
    }
}
