namespace MMO
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ribbonControl = new DevComponents.DotNetBar.RibbonControl();
            this.homeRibbonPanel = new DevComponents.DotNetBar.RibbonPanel();
            this.processRibbonBar = new DevComponents.DotNetBar.RibbonBar();
            this.startProcessButton = new DevComponents.DotNetBar.ButtonItem();
            this.undoProcessButton = new DevComponents.DotNetBar.ButtonItem();
            this.rawDataRibbonBar = new DevComponents.DotNetBar.RibbonBar();
            this.addRoverDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.addReferenceDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.downloadReferenceDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.importReferenceDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.removeRawDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.mapRibbonBar = new DevComponents.DotNetBar.RibbonBar();
            this.addLayersButton = new DevComponents.DotNetBar.ButtonItem();
            this.createLayerButton = new DevComponents.DotNetBar.ButtonItem();
            this.createPointShapeFile = new DevComponents.DotNetBar.ButtonItem();
            this.createLineShapeFileButton = new DevComponents.DotNetBar.ButtonItem();
            this.createPolygonShapeFile = new DevComponents.DotNetBar.ButtonItem();
            this.importLayersButton = new DevComponents.DotNetBar.ButtonItem();
            this.removeLayerButton = new DevComponents.DotNetBar.ButtonItem();
            this.deleteButton = new DevComponents.DotNetBar.ButtonItem();
            this.exportButton = new DevComponents.DotNetBar.ButtonItem();
            this.homeRibbonTab = new DevComponents.DotNetBar.RibbonTabItem();
            this.buttonChangeStyle = new DevComponents.DotNetBar.ButtonItem();
            this.buttonStyleOffice2007Blue = new DevComponents.DotNetBar.ButtonItem();
            this.buttonStyleOffice2007Black = new DevComponents.DotNetBar.ButtonItem();
            this.buttonStyleOffice2007Silver = new DevComponents.DotNetBar.ButtonItem();
            this.helpButton = new DevComponents.DotNetBar.ButtonItem();
            this.office2007StartButton = new DevComponents.DotNetBar.Office2007StartButton();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer2 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.newButton = new DevComponents.DotNetBar.ButtonItem();
            this.openButton = new DevComponents.DotNetBar.ButtonItem();
            this.reprojectAsButton = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer4 = new DevComponents.DotNetBar.ItemContainer();
            this.mruLabel = new DevComponents.DotNetBar.LabelItem();
            this.mruButton1 = new DevComponents.DotNetBar.ButtonItem();
            this.mruButton2 = new DevComponents.DotNetBar.ButtonItem();
            this.mruButton3 = new DevComponents.DotNetBar.ButtonItem();
            this.mruButton4 = new DevComponents.DotNetBar.ButtonItem();
            this.mruButton5 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer5 = new DevComponents.DotNetBar.ItemContainer();
            this.optionsButton = new DevComponents.DotNetBar.ButtonItem();
            this.exitButton = new DevComponents.DotNetBar.ButtonItem();
            this.qatCustomizeItem1 = new DevComponents.DotNetBar.QatCustomizeItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.statusBar = new DevComponents.DotNetBar.Bar();
            this.processProgressBar = new DevComponents.DotNetBar.ProgressBarItem();
            this.statusLabel = new DevComponents.DotNetBar.LabelItem();
            this.statusSlider = new DevComponents.DotNetBar.SliderItem();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.rawDataListViewEx = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.fileNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.startTimeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.endTimeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.dataColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.timeTagColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.rawDataImageList = new System.Windows.Forms.ImageList(this.components);
            this.mapImageList = new System.Windows.Forms.ImageList(this.components);
            this.bottomSplitter = new DevComponents.DotNetBar.ExpandableSplitter();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.mapLayersTreeView = new TreeView();
            this.LayersToolbar = new DevComponents.DotNetBar.Bar();
            this.labelItem5 = new DevComponents.DotNetBar.LabelItem();
            this.leftSplitter = new DevComponents.DotNetBar.ExpandableSplitter();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.propertiesToolbar = new DevComponents.DotNetBar.Bar();
            this.propertiesLabel = new DevComponents.DotNetBar.LabelItem();
            this.rightSplitter = new DevComponents.DotNetBar.ExpandableSplitter();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.mapView = new MapView();
            this.ribbonControl.SuspendLayout();
            this.homeRibbonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).BeginInit();
            this.bottomPanel.SuspendLayout();
            this.leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LayersToolbar)).BeginInit();
            this.rightPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertiesToolbar)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbonControl
            // 
            this.ribbonControl.CaptionVisible = true;
            this.ribbonControl.Controls.Add(this.homeRibbonPanel);
            resources.ApplyResources(this.ribbonControl, "ribbonControl");
            this.ribbonControl.EnableQatPlacement = false;
            this.ribbonControl.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.homeRibbonTab,
            this.buttonChangeStyle,
            this.helpButton});
            this.ribbonControl.KeyTipsFont = new System.Drawing.Font("Tahoma", 7F);
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.QuickToolbarItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.office2007StartButton,
            this.qatCustomizeItem1});
            this.ribbonControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.ribbonControl.TabGroupHeight = 14;
            // 
            // homeRibbonPanel
            // 
            this.homeRibbonPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.homeRibbonPanel.Controls.Add(this.processRibbonBar);
            this.homeRibbonPanel.Controls.Add(this.rawDataRibbonBar);
            this.homeRibbonPanel.Controls.Add(this.mapRibbonBar);
            resources.ApplyResources(this.homeRibbonPanel, "homeRibbonPanel");
            this.homeRibbonPanel.Name = "homeRibbonPanel";
            // 
            // processRibbonBar
            // 
            this.processRibbonBar.AutoOverflowEnabled = true;
            resources.ApplyResources(this.processRibbonBar, "processRibbonBar");
            this.processRibbonBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.startProcessButton,
            this.undoProcessButton});
            this.processRibbonBar.LicenseKey = "00000000-0000-0000-0000-000000000000";
            this.processRibbonBar.Name = "processRibbonBar";
            this.processRibbonBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // startProcessButton
            // 
            this.startProcessButton.Enabled = false;
            this.startProcessButton.Image = ((System.Drawing.Image)(resources.GetObject("startProcessButton.Image")));
            this.startProcessButton.ImagePaddingHorizontal = 8;
            this.startProcessButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.startProcessButton.Name = "startProcessButton";
            this.startProcessButton.Stretch = true;
            resources.ApplyResources(this.startProcessButton, "startProcessButton");
            this.startProcessButton.Click += new System.EventHandler(this.startProcessButton_Click);
            // 
            // undoProcessButton
            // 
            this.undoProcessButton.Enabled = false;
            this.undoProcessButton.Image = ((System.Drawing.Image)(resources.GetObject("undoProcessButton.Image")));
            this.undoProcessButton.ImagePaddingHorizontal = 8;
            this.undoProcessButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.undoProcessButton.Name = "undoProcessButton";
            resources.ApplyResources(this.undoProcessButton, "undoProcessButton");
            this.undoProcessButton.Click += new System.EventHandler(this.undoProcessButton_Click);
            // 
            // rawDataRibbonBar
            // 
            this.rawDataRibbonBar.AutoOverflowEnabled = true;
            resources.ApplyResources(this.rawDataRibbonBar, "rawDataRibbonBar");
            this.rawDataRibbonBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.addRoverDataButton,
            this.addReferenceDataButton,
            this.removeRawDataButton});
            this.rawDataRibbonBar.LicenseKey = "00000000-0000-0000-0000-000000000000";
            this.rawDataRibbonBar.Name = "rawDataRibbonBar";
            this.rawDataRibbonBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // addRoverDataButton
            // 
            this.addRoverDataButton.Enabled = false;
            this.addRoverDataButton.Image = ((System.Drawing.Image)(resources.GetObject("addRoverDataButton.Image")));
            this.addRoverDataButton.ImagePaddingHorizontal = 8;
            this.addRoverDataButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.addRoverDataButton.Name = "addRoverDataButton";
            resources.ApplyResources(this.addRoverDataButton, "addRoverDataButton");
            this.addRoverDataButton.Click += new System.EventHandler(this.addRoverDataButton_Click);
            // 
            // addReferenceDataButton
            // 
            this.addReferenceDataButton.AutoExpandOnClick = true;
            this.addReferenceDataButton.Enabled = false;
            this.addReferenceDataButton.Image = ((System.Drawing.Image)(resources.GetObject("addReferenceDataButton.Image")));
            this.addReferenceDataButton.ImagePaddingHorizontal = 8;
            this.addReferenceDataButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.addReferenceDataButton.Name = "addReferenceDataButton";
            this.addReferenceDataButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.downloadReferenceDataButton,
            this.importReferenceDataButton});
            resources.ApplyResources(this.addReferenceDataButton, "addReferenceDataButton");
            // 
            // downloadReferenceDataButton
            // 
            this.downloadReferenceDataButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.downloadReferenceDataButton.Image = ((System.Drawing.Image)(resources.GetObject("downloadReferenceDataButton.Image")));
            this.downloadReferenceDataButton.ImagePaddingHorizontal = 8;
            this.downloadReferenceDataButton.Name = "downloadReferenceDataButton";
            resources.ApplyResources(this.downloadReferenceDataButton, "downloadReferenceDataButton");
            this.downloadReferenceDataButton.Click += new System.EventHandler(this.downloadReferenceDataButton_Click);
            // 
            // importReferenceDataButton
            // 
            this.importReferenceDataButton.Image = ((System.Drawing.Image)(resources.GetObject("importReferenceDataButton.Image")));
            this.importReferenceDataButton.ImagePaddingHorizontal = 8;
            this.importReferenceDataButton.Name = "importReferenceDataButton";
            resources.ApplyResources(this.importReferenceDataButton, "importReferenceDataButton");
            this.importReferenceDataButton.Click += new System.EventHandler(this.importReferenceDataButton_Click);
            // 
            // removeRawDataButton
            // 
            this.removeRawDataButton.Enabled = false;
            this.removeRawDataButton.Image = global::MMO.Properties.Resources.RemoveRoverData;
            this.removeRawDataButton.ImagePaddingHorizontal = 8;
            this.removeRawDataButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.removeRawDataButton.Name = "removeRawDataButton";
            resources.ApplyResources(this.removeRawDataButton, "removeRawDataButton");
            this.removeRawDataButton.Click += new System.EventHandler(this.removeRawDataButton_Click);
            // 
            // mapRibbonBar
            // 
            this.mapRibbonBar.AutoOverflowEnabled = true;
            resources.ApplyResources(this.mapRibbonBar, "mapRibbonBar");
            this.mapRibbonBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.addLayersButton,
            this.removeLayerButton,
            this.deleteButton,
            this.exportButton});
            this.mapRibbonBar.LicenseKey = "00000000-0000-0000-0000-000000000000";
            this.mapRibbonBar.Name = "mapRibbonBar";
            this.mapRibbonBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // addLayersButton
            // 
            this.addLayersButton.AutoExpandOnClick = true;
            this.addLayersButton.Enabled = false;
            this.addLayersButton.Image = ((System.Drawing.Image)(resources.GetObject("addLayersButton.Image")));
            this.addLayersButton.ImagePaddingHorizontal = 8;
            this.addLayersButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.addLayersButton.Name = "addLayersButton";
            this.addLayersButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.createLayerButton,
            this.importLayersButton});
            resources.ApplyResources(this.addLayersButton, "addLayersButton");
            // 
            // createLayerButton
            // 
            this.createLayerButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.createLayerButton.Image = ((System.Drawing.Image)(resources.GetObject("createLayerButton.Image")));
            this.createLayerButton.ImagePaddingHorizontal = 8;
            this.createLayerButton.Name = "createLayerButton";
            this.createLayerButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.createPointShapeFile,
            this.createLineShapeFileButton,
            this.createPolygonShapeFile});
            resources.ApplyResources(this.createLayerButton, "createLayerButton");
            // 
            // createPointShapeFile
            // 
            this.createPointShapeFile.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.createPointShapeFile.Image = ((System.Drawing.Image)(resources.GetObject("createPointShapeFile.Image")));
            this.createPointShapeFile.ImagePaddingHorizontal = 8;
            this.createPointShapeFile.Name = "createPointShapeFile";
            resources.ApplyResources(this.createPointShapeFile, "createPointShapeFile");
            this.createPointShapeFile.Click += new System.EventHandler(this.createPointShapeFile_Click);
            // 
            // createLineShapeFileButton
            // 
            this.createLineShapeFileButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.createLineShapeFileButton.Image = ((System.Drawing.Image)(resources.GetObject("createLineShapeFileButton.Image")));
            this.createLineShapeFileButton.ImagePaddingHorizontal = 8;
            this.createLineShapeFileButton.Name = "createLineShapeFileButton";
            resources.ApplyResources(this.createLineShapeFileButton, "createLineShapeFileButton");
            this.createLineShapeFileButton.Click += new System.EventHandler(this.createLineShapeFileButton_Click);
            // 
            // createPolygonShapeFile
            // 
            this.createPolygonShapeFile.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.createPolygonShapeFile.Image = ((System.Drawing.Image)(resources.GetObject("createPolygonShapeFile.Image")));
            this.createPolygonShapeFile.ImagePaddingHorizontal = 8;
            this.createPolygonShapeFile.Name = "createPolygonShapeFile";
            resources.ApplyResources(this.createPolygonShapeFile, "createPolygonShapeFile");
            this.createPolygonShapeFile.Click += new System.EventHandler(this.createPolygonShapeFile_Click);
            // 
            // importLayersButton
            // 
            this.importLayersButton.Image = ((System.Drawing.Image)(resources.GetObject("importLayersButton.Image")));
            this.importLayersButton.ImagePaddingHorizontal = 8;
            this.importLayersButton.Name = "importLayersButton";
            resources.ApplyResources(this.importLayersButton, "importLayersButton");
            this.importLayersButton.Click += new System.EventHandler(this.importLayersButton_Click);
            // 
            // removeLayerButton
            // 
            this.removeLayerButton.Enabled = false;
            this.removeLayerButton.Image = ((System.Drawing.Image)(resources.GetObject("removeLayerButton.Image")));
            this.removeLayerButton.ImagePaddingHorizontal = 8;
            this.removeLayerButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.removeLayerButton.Name = "removeLayerButton";
            resources.ApplyResources(this.removeLayerButton, "removeLayerButton");
            this.removeLayerButton.Click += new System.EventHandler(this.removeLayerButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Enabled = false;
            this.deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteButton.Image")));
            this.deleteButton.ImagePaddingHorizontal = 8;
            this.deleteButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.deleteButton.Name = "deleteButton";
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.Enabled = false;
            this.exportButton.Image = ((System.Drawing.Image)(resources.GetObject("exportButton.Image")));
            this.exportButton.ImagePaddingHorizontal = 8;
            this.exportButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.exportButton.Name = "exportButton";
            resources.ApplyResources(this.exportButton, "exportButton");
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // homeRibbonTab
            // 
            this.homeRibbonTab.Checked = true;
            this.homeRibbonTab.ImagePaddingHorizontal = 8;
            this.homeRibbonTab.Name = "homeRibbonTab";
            this.homeRibbonTab.Panel = this.homeRibbonPanel;
            resources.ApplyResources(this.homeRibbonTab, "homeRibbonTab");
            // 
            // buttonChangeStyle
            // 
            this.buttonChangeStyle.AutoExpandOnClick = true;
            this.buttonChangeStyle.ImagePaddingHorizontal = 8;
            this.buttonChangeStyle.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonChangeStyle.Name = "buttonChangeStyle";
            this.buttonChangeStyle.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonStyleOffice2007Blue,
            this.buttonStyleOffice2007Black,
            this.buttonStyleOffice2007Silver});
            resources.ApplyResources(this.buttonChangeStyle, "buttonChangeStyle");
            // 
            // buttonStyleOffice2007Blue
            // 
            this.buttonStyleOffice2007Blue.Checked = true;
            this.buttonStyleOffice2007Blue.ImagePaddingHorizontal = 8;
            this.buttonStyleOffice2007Blue.Name = "buttonStyleOffice2007Blue";
            this.buttonStyleOffice2007Blue.OptionGroup = "style";
            resources.ApplyResources(this.buttonStyleOffice2007Blue, "buttonStyleOffice2007Blue");
            this.buttonStyleOffice2007Blue.Click += new System.EventHandler(this.StyleChange);
            // 
            // buttonStyleOffice2007Black
            // 
            this.buttonStyleOffice2007Black.ImagePaddingHorizontal = 8;
            this.buttonStyleOffice2007Black.Name = "buttonStyleOffice2007Black";
            this.buttonStyleOffice2007Black.OptionGroup = "style";
            resources.ApplyResources(this.buttonStyleOffice2007Black, "buttonStyleOffice2007Black");
            this.buttonStyleOffice2007Black.Click += new System.EventHandler(this.StyleChange);
            // 
            // buttonStyleOffice2007Silver
            // 
            this.buttonStyleOffice2007Silver.ImagePaddingHorizontal = 8;
            this.buttonStyleOffice2007Silver.Name = "buttonStyleOffice2007Silver";
            this.buttonStyleOffice2007Silver.OptionGroup = "style";
            resources.ApplyResources(this.buttonStyleOffice2007Silver, "buttonStyleOffice2007Silver");
            this.buttonStyleOffice2007Silver.Click += new System.EventHandler(this.StyleChange);
            // 
            // helpButton
            // 
            this.helpButton.Image = ((System.Drawing.Image)(resources.GetObject("helpButton.Image")));
            this.helpButton.ImagePaddingHorizontal = 8;
            this.helpButton.Name = "helpButton";
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // office2007StartButton
            // 
            this.office2007StartButton.AutoExpandOnClick = true;
            this.office2007StartButton.CanCustomize = false;
            this.office2007StartButton.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.office2007StartButton.Image = ((System.Drawing.Image)(resources.GetObject("office2007StartButton.Image")));
            this.office2007StartButton.ImagePaddingHorizontal = 2;
            this.office2007StartButton.ImagePaddingVertical = 2;
            this.office2007StartButton.Name = "office2007StartButton";
            this.office2007StartButton.ShowSubItems = false;
            this.office2007StartButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer1});
            resources.ApplyResources(this.office2007StartButton, "office2007StartButton");
            this.office2007StartButton.ExpandChange += new System.EventHandler(this.office2007StartButton_ExpandChange);
            // 
            // itemContainer1
            // 
            this.itemContainer1.BackgroundStyle.Class = "RibbonFileMenuContainer";
            this.itemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer1.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer2,
            this.itemContainer5});
            // 
            // itemContainer2
            // 
            this.itemContainer2.BackgroundStyle.Class = "RibbonFileMenuTwoColumnContainer";
            this.itemContainer2.ItemSpacing = 0;
            this.itemContainer2.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer2.Name = "itemContainer2";
            this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer3,
            this.itemContainer4});
            // 
            // itemContainer3
            // 
            this.itemContainer3.BackgroundStyle.Class = "RibbonFileMenuColumnOneContainer";
            this.itemContainer3.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer3.MinimumSize = new System.Drawing.Size(120, 0);
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.newButton,
            this.openButton,
            this.reprojectAsButton});
            // 
            // newButton
            // 
            this.newButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.newButton.Image = ((System.Drawing.Image)(resources.GetObject("newButton.Image")));
            this.newButton.ImagePaddingHorizontal = 8;
            this.newButton.Name = "newButton";
            this.newButton.SubItemsExpandWidth = 24;
            resources.ApplyResources(this.newButton, "newButton");
            this.newButton.Click += new System.EventHandler(this.newButton_Click);
            // 
            // openButton
            // 
            this.openButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.openButton.Image = ((System.Drawing.Image)(resources.GetObject("openButton.Image")));
            this.openButton.ImagePaddingHorizontal = 8;
            this.openButton.Name = "openButton";
            this.openButton.SubItemsExpandWidth = 24;
            resources.ApplyResources(this.openButton, "openButton");
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // reprojectAsButton
            // 
            this.reprojectAsButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.reprojectAsButton.Enabled = false;
            this.reprojectAsButton.Image = ((System.Drawing.Image)(resources.GetObject("reprojectAsButton.Image")));
            this.reprojectAsButton.ImagePaddingHorizontal = 8;
            this.reprojectAsButton.Name = "reprojectAsButton";
            this.reprojectAsButton.SubItemsExpandWidth = 24;
            resources.ApplyResources(this.reprojectAsButton, "reprojectAsButton");
            this.reprojectAsButton.Click += new System.EventHandler(this.reprojectAsButton_Click);
            // 
            // itemContainer4
            // 
            this.itemContainer4.BackgroundStyle.Class = "RibbonFileMenuColumnTwoContainer";
            this.itemContainer4.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer4.MinimumSize = new System.Drawing.Size(180, 0);
            this.itemContainer4.Name = "itemContainer4";
            this.itemContainer4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mruLabel,
            this.mruButton1,
            this.mruButton2,
            this.mruButton3,
            this.mruButton4,
            this.mruButton5});
            // 
            // mruLabel
            // 
            this.mruLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.mruLabel.BorderType = DevComponents.DotNetBar.eBorderType.Etched;
            this.mruLabel.CanCustomize = false;
            this.mruLabel.Name = "mruLabel";
            this.mruLabel.PaddingBottom = 2;
            this.mruLabel.PaddingTop = 2;
            this.mruLabel.Stretch = true;
            resources.ApplyResources(this.mruLabel, "mruLabel");
            // 
            // mruButton1
            // 
            this.mruButton1.CanCustomize = false;
            this.mruButton1.ImagePaddingHorizontal = 8;
            this.mruButton1.Name = "mruButton1";
            resources.ApplyResources(this.mruButton1, "mruButton1");
            this.mruButton1.Click += new System.EventHandler(this.mruButton_Click);
            // 
            // mruButton2
            // 
            this.mruButton2.CanCustomize = false;
            this.mruButton2.ImagePaddingHorizontal = 8;
            this.mruButton2.Name = "mruButton2";
            resources.ApplyResources(this.mruButton2, "mruButton2");
            this.mruButton2.Click += new System.EventHandler(this.mruButton_Click);
            // 
            // mruButton3
            // 
            this.mruButton3.CanCustomize = false;
            this.mruButton3.ImagePaddingHorizontal = 8;
            this.mruButton3.Name = "mruButton3";
            resources.ApplyResources(this.mruButton3, "mruButton3");
            this.mruButton3.Click += new System.EventHandler(this.mruButton_Click);
            // 
            // mruButton4
            // 
            this.mruButton4.CanCustomize = false;
            this.mruButton4.ImagePaddingHorizontal = 8;
            this.mruButton4.Name = "mruButton4";
            resources.ApplyResources(this.mruButton4, "mruButton4");
            this.mruButton4.Click += new System.EventHandler(this.mruButton_Click);
            // 
            // mruButton5
            // 
            this.mruButton5.CanCustomize = false;
            this.mruButton5.ImagePaddingHorizontal = 8;
            this.mruButton5.Name = "mruButton5";
            resources.ApplyResources(this.mruButton5, "mruButton5");
            this.mruButton5.Click += new System.EventHandler(this.mruButton_Click);
            // 
            // itemContainer5
            // 
            this.itemContainer5.BackgroundStyle.Class = "RibbonFileMenuBottomContainer";
            this.itemContainer5.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Right;
            this.itemContainer5.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer5.Name = "itemContainer5";
            this.itemContainer5.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.optionsButton,
            this.exitButton});
            // 
            // optionsButton
            // 
            this.optionsButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.optionsButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.optionsButton.Image = ((System.Drawing.Image)(resources.GetObject("optionsButton.Image")));
            this.optionsButton.ImagePaddingHorizontal = 8;
            this.optionsButton.Name = "optionsButton";
            this.optionsButton.SubItemsExpandWidth = 24;
            resources.ApplyResources(this.optionsButton, "optionsButton");
            this.optionsButton.Click += new System.EventHandler(this.optionsButton_Click);
            // 
            // exitButton
            // 
            this.exitButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.exitButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.exitButton.Image = ((System.Drawing.Image)(resources.GetObject("exitButton.Image")));
            this.exitButton.ImagePaddingHorizontal = 8;
            this.exitButton.Name = "exitButton";
            this.exitButton.SubItemsExpandWidth = 24;
            resources.ApplyResources(this.exitButton, "exitButton");
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // qatCustomizeItem1
            // 
            this.qatCustomizeItem1.Name = "qatCustomizeItem1";
            // 
            // buttonItem1
            // 
            this.buttonItem1.ImagePaddingHorizontal = 8;
            this.buttonItem1.Name = "buttonItem1";
            resources.ApplyResources(this.buttonItem1, "buttonItem1");
            // 
            // statusBar
            // 
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
            this.statusBar.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
            this.statusBar.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.ResizeHandle;
            this.statusBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.processProgressBar,
            this.statusLabel,
            this.statusSlider});
            this.statusBar.ItemSpacing = 2;
            this.statusBar.Name = "statusBar";
            this.statusBar.Stretch = true;
            this.statusBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.statusBar.TabStop = false;
            // 
            // processProgressBar
            // 
            this.processProgressBar.ChunkGradientAngle = 0F;
            this.processProgressBar.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.processProgressBar.Name = "processProgressBar";
            this.processProgressBar.RecentlyUsed = false;
            this.processProgressBar.Visible = false;
            // 
            // statusLabel
            // 
            this.statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusLabel.Name = "statusLabel";
            resources.ApplyResources(this.statusLabel, "statusLabel");
            // 
            // statusSlider
            // 
            resources.ApplyResources(this.statusSlider, "statusSlider");
            this.statusSlider.LabelWidth = 1;
            this.statusSlider.Name = "statusSlider";
            this.statusSlider.TrackMarker = false;
            this.statusSlider.Value = 0;
            this.statusSlider.Visible = false;
            this.statusSlider.Width = 100;
            this.statusSlider.ValueChanged += new System.EventHandler(this.statusSlider_ValueChanged);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.rawDataListViewEx);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // rawDataListViewEx
            // 
            this.rawDataListViewEx.Border.Class = "ListViewBorder";
            this.rawDataListViewEx.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.fileNameColumnHeader,
            this.startTimeColumnHeader,
            this.endTimeColumnHeader,
            this.dataColumnHeader,
            this.timeTagColumnHeader});
            resources.ApplyResources(this.rawDataListViewEx, "rawDataListViewEx");
            this.rawDataListViewEx.FullRowSelect = true;
            this.rawDataListViewEx.GridLines = true;
            this.rawDataListViewEx.MultiSelect = false;
            this.rawDataListViewEx.Name = "rawDataListViewEx";
            this.rawDataListViewEx.SmallImageList = this.rawDataImageList;
            this.rawDataListViewEx.UseCompatibleStateImageBehavior = false;
            this.rawDataListViewEx.View = System.Windows.Forms.View.Details;
            this.rawDataListViewEx.SelectedIndexChanged += new System.EventHandler(this.rawDataListViewEx_SelectedIndexChanged);
            this.rawDataListViewEx.Leave += new System.EventHandler(this.rawDataListViewEx_Leave);
            this.rawDataListViewEx.Enter += new System.EventHandler(this.rawDataListViewEx_Enter);
            this.rawDataListViewEx.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rawDataListViewEx_KeyDown);
            this.rawDataListViewEx.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.rawDataListViewEx_DrawSubItem);
            // 
            // fileNameColumnHeader
            // 
            resources.ApplyResources(this.fileNameColumnHeader, "fileNameColumnHeader");
            // 
            // startTimeColumnHeader
            // 
            resources.ApplyResources(this.startTimeColumnHeader, "startTimeColumnHeader");
            // 
            // endTimeColumnHeader
            // 
            resources.ApplyResources(this.endTimeColumnHeader, "endTimeColumnHeader");
            // 
            // dataColumnHeader
            // 
            resources.ApplyResources(this.dataColumnHeader, "dataColumnHeader");
            // 
            // timeTagColumnHeader
            // 
            resources.ApplyResources(this.timeTagColumnHeader, "timeTagColumnHeader");
            // 
            // rawDataImageList
            // 
            this.rawDataImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("rawDataImageList.ImageStream")));
            this.rawDataImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.rawDataImageList.Images.SetKeyName(0, "reference.png");
            this.rawDataImageList.Images.SetKeyName(1, "mobile.png");
            // 
            // mapImageList
            // 
            this.mapImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mapImageList.ImageStream")));
            this.mapImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mapImageList.Images.SetKeyName(0, "map.png");
            // 
            // bottomSplitter
            // 
            this.bottomSplitter.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.bottomSplitter.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.bottomSplitter.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            resources.ApplyResources(this.bottomSplitter, "bottomSplitter");
            this.bottomSplitter.ExpandableControl = this.bottomPanel;
            this.bottomSplitter.ExpandFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.bottomSplitter.ExpandFillColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.bottomSplitter.ExpandLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.bottomSplitter.ExpandLineColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.bottomSplitter.GripDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.bottomSplitter.GripDarkColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.bottomSplitter.GripLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.bottomSplitter.GripLightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.bottomSplitter.HotBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(151)))), ((int)(((byte)(61)))));
            this.bottomSplitter.HotBackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(184)))), ((int)(((byte)(94)))));
            this.bottomSplitter.HotBackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground2;
            this.bottomSplitter.HotBackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground;
            this.bottomSplitter.HotExpandFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.bottomSplitter.HotExpandFillColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.bottomSplitter.HotExpandLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.bottomSplitter.HotExpandLineColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.bottomSplitter.HotGripDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.bottomSplitter.HotGripDarkColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.bottomSplitter.HotGripLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.bottomSplitter.HotGripLightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.bottomSplitter.Name = "bottomSplitter";
            this.bottomSplitter.Style = DevComponents.DotNetBar.eSplitterStyle.Office2007;
            this.bottomSplitter.TabStop = false;
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.mapLayersTreeView);
            this.leftPanel.Controls.Add(this.LayersToolbar);
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Name = "leftPanel";
            // 
            // mapLayersTreeView
            // 
            this.mapLayersTreeView.CheckBoxes = true;
            resources.ApplyResources(this.mapLayersTreeView, "mapLayersTreeView");
            this.mapLayersTreeView.HideSelection = false;
            this.mapLayersTreeView.ImageList = this.mapImageList;
            this.mapLayersTreeView.Name = "mapLayersTreeView";
            this.mapLayersTreeView.ShowLines = false;
            this.mapLayersTreeView.ShowPlusMinus = false;
            this.mapLayersTreeView.ShowRootLines = false;
            this.mapLayersTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.mapLayersTreeView_AfterCheck);
            this.mapLayersTreeView.Enter += new System.EventHandler(this.mapLayersTreeView_Enter);
            this.mapLayersTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mapLayersTreeView_AfterSelect);
            this.mapLayersTreeView.Leave += new System.EventHandler(this.mapLayersTreeView_Leave);
            this.mapLayersTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mapLayersTreeView_MouseMove);
            this.mapLayersTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mapLayersTreeView_KeyDown);
            // 
            // LayersToolbar
            // 
            resources.ApplyResources(this.LayersToolbar, "LayersToolbar");
            this.LayersToolbar.DockSide = DevComponents.DotNetBar.eDockSide.Left;
            this.LayersToolbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem5});
            this.LayersToolbar.Name = "LayersToolbar";
            this.LayersToolbar.Stretch = true;
            this.LayersToolbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.LayersToolbar.TabStop = false;
            // 
            // labelItem5
            // 
            this.labelItem5.Name = "labelItem5";
            resources.ApplyResources(this.labelItem5, "labelItem5");
            // 
            // leftSplitter
            // 
            this.leftSplitter.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.leftSplitter.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.leftSplitter.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.leftSplitter.ExpandableControl = this.leftPanel;
            this.leftSplitter.ExpandFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.leftSplitter.ExpandFillColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.leftSplitter.ExpandLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.leftSplitter.ExpandLineColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.leftSplitter.GripDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.leftSplitter.GripDarkColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.leftSplitter.GripLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.leftSplitter.GripLightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.leftSplitter.HotBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(151)))), ((int)(((byte)(61)))));
            this.leftSplitter.HotBackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(184)))), ((int)(((byte)(94)))));
            this.leftSplitter.HotBackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground2;
            this.leftSplitter.HotBackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground;
            this.leftSplitter.HotExpandFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.leftSplitter.HotExpandFillColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.leftSplitter.HotExpandLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.leftSplitter.HotExpandLineColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.leftSplitter.HotGripDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.leftSplitter.HotGripDarkColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.leftSplitter.HotGripLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.leftSplitter.HotGripLightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            resources.ApplyResources(this.leftSplitter, "leftSplitter");
            this.leftSplitter.Name = "leftSplitter";
            this.leftSplitter.Style = DevComponents.DotNetBar.eSplitterStyle.Office2007;
            this.leftSplitter.TabStop = false;
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.propertyGrid);
            this.rightPanel.Controls.Add(this.propertiesToolbar);
            resources.ApplyResources(this.rightPanel, "rightPanel");
            this.rightPanel.Name = "rightPanel";
            // 
            // propertyGrid
            // 
            resources.ApplyResources(this.propertyGrid, "propertyGrid");
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // propertiesToolbar
            // 
            resources.ApplyResources(this.propertiesToolbar, "propertiesToolbar");
            this.propertiesToolbar.DockSide = DevComponents.DotNetBar.eDockSide.Right;
            this.propertiesToolbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.propertiesLabel});
            this.propertiesToolbar.Name = "propertiesToolbar";
            this.propertiesToolbar.Stretch = true;
            this.propertiesToolbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.propertiesToolbar.TabStop = false;
            // 
            // propertiesLabel
            // 
            this.propertiesLabel.Name = "propertiesLabel";
            resources.ApplyResources(this.propertiesLabel, "propertiesLabel");
            // 
            // rightSplitter
            // 
            this.rightSplitter.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.rightSplitter.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.rightSplitter.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            resources.ApplyResources(this.rightSplitter, "rightSplitter");
            this.rightSplitter.ExpandableControl = this.rightPanel;
            this.rightSplitter.ExpandFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.rightSplitter.ExpandFillColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.rightSplitter.ExpandLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.rightSplitter.ExpandLineColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.rightSplitter.GripDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.rightSplitter.GripDarkColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.rightSplitter.GripLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.rightSplitter.GripLightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.rightSplitter.HotBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(151)))), ((int)(((byte)(61)))));
            this.rightSplitter.HotBackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(184)))), ((int)(((byte)(94)))));
            this.rightSplitter.HotBackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground2;
            this.rightSplitter.HotBackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground;
            this.rightSplitter.HotExpandFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.rightSplitter.HotExpandFillColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.rightSplitter.HotExpandLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.rightSplitter.HotExpandLineColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.rightSplitter.HotGripDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.rightSplitter.HotGripDarkColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.rightSplitter.HotGripLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.rightSplitter.HotGripLightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.rightSplitter.Name = "rightSplitter";
            this.rightSplitter.Style = DevComponents.DotNetBar.eSplitterStyle.Office2007;
            this.rightSplitter.TabStop = false;
            // 
            // buttonItem2
            // 
            this.buttonItem2.AutoExpandOnClick = true;
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.ImagePaddingHorizontal = 8;
            this.buttonItem2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem2.Name = "buttonItem2";
            resources.ApplyResources(this.buttonItem2, "buttonItem2");
            // 
            // mapView
            // 
            this.mapView.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.mapView, "mapView");
            this.mapView.Name = "mapView";
            this.mapView.Leave += new System.EventHandler(this.mapView_Leave);
            this.mapView.Enter += new System.EventHandler(this.mapView_Enter);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mapView);
            this.Controls.Add(this.rightSplitter);
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.leftSplitter);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.bottomSplitter);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.ribbonControl);
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.ribbonControl.ResumeLayout(false);
            this.ribbonControl.PerformLayout();
            this.homeRibbonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            this.leftPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LayersToolbar)).EndInit();
            this.rightPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propertiesToolbar)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.RibbonControl ribbonControl;
        private DevComponents.DotNetBar.RibbonPanel homeRibbonPanel;
        private DevComponents.DotNetBar.RibbonTabItem homeRibbonTab;
        private DevComponents.DotNetBar.Office2007StartButton office2007StartButton;
        private DevComponents.DotNetBar.ItemContainer itemContainer1;
        private DevComponents.DotNetBar.ItemContainer itemContainer2;
        private DevComponents.DotNetBar.ItemContainer itemContainer3;
        private DevComponents.DotNetBar.ButtonItem newButton;
        private DevComponents.DotNetBar.ButtonItem openButton;
        private DevComponents.DotNetBar.ItemContainer itemContainer4;
        private DevComponents.DotNetBar.LabelItem mruLabel;
        private DevComponents.DotNetBar.ButtonItem mruButton1;
        private DevComponents.DotNetBar.ButtonItem mruButton2;
        private DevComponents.DotNetBar.ButtonItem mruButton3;
        private DevComponents.DotNetBar.ButtonItem mruButton4;
        private DevComponents.DotNetBar.ItemContainer itemContainer5;
        private DevComponents.DotNetBar.ButtonItem exitButton;
        private DevComponents.DotNetBar.QatCustomizeItem qatCustomizeItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.RibbonBar mapRibbonBar;
        private DevComponents.DotNetBar.ButtonItem addLayersButton;
        private DevComponents.DotNetBar.ButtonItem createLayerButton;
        private DevComponents.DotNetBar.ButtonItem importLayersButton;
        private DevComponents.DotNetBar.Bar statusBar;
        private DevComponents.DotNetBar.ProgressBarItem processProgressBar;
        private System.Windows.Forms.Panel bottomPanel;
        private DevComponents.DotNetBar.ExpandableSplitter bottomSplitter;
        private System.Windows.Forms.Panel leftPanel;
        private DevComponents.DotNetBar.ExpandableSplitter leftSplitter;
        private System.Windows.Forms.Panel rightPanel;
        private DevComponents.DotNetBar.ExpandableSplitter rightSplitter;
        private DevComponents.DotNetBar.Bar LayersToolbar;
        private DevComponents.DotNetBar.LabelItem labelItem5;
        private DevComponents.DotNetBar.Bar propertiesToolbar;
        private DevComponents.DotNetBar.LabelItem propertiesLabel;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private DevComponents.DotNetBar.Controls.ListViewEx rawDataListViewEx;
        private System.Windows.Forms.ColumnHeader fileNameColumnHeader;
        private System.Windows.Forms.ColumnHeader startTimeColumnHeader;
        private System.Windows.Forms.ColumnHeader endTimeColumnHeader;
        private System.Windows.Forms.ColumnHeader timeTagColumnHeader;
        private DevComponents.DotNetBar.RibbonBar rawDataRibbonBar;
        private DevComponents.DotNetBar.ButtonItem addReferenceDataButton;
        private DevComponents.DotNetBar.ButtonItem downloadReferenceDataButton;
        private DevComponents.DotNetBar.ButtonItem importReferenceDataButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        private DevComponents.DotNetBar.ButtonItem addRoverDataButton;
        private System.Windows.Forms.ImageList mapImageList;
        private System.Windows.Forms.ImageList rawDataImageList;
        private DevComponents.DotNetBar.ButtonItem createPointShapeFile;
        private DevComponents.DotNetBar.ButtonItem createLineShapeFileButton;
        private DevComponents.DotNetBar.ButtonItem createPolygonShapeFile;
        private TreeView mapLayersTreeView;
        private DevComponents.DotNetBar.ButtonItem buttonChangeStyle;
        private DevComponents.DotNetBar.ButtonItem buttonStyleOffice2007Blue;
        private DevComponents.DotNetBar.ButtonItem buttonStyleOffice2007Black;
        private DevComponents.DotNetBar.ButtonItem buttonStyleOffice2007Silver;
        private DevComponents.DotNetBar.ButtonItem mruButton5;
        private DevComponents.DotNetBar.ButtonItem removeRawDataButton;
        private DevComponents.DotNetBar.ButtonItem removeLayerButton;
        private DevComponents.DotNetBar.ButtonItem helpButton;
        private DevComponents.DotNetBar.ButtonItem exportButton;
        private DevComponents.DotNetBar.ButtonItem optionsButton;
        private DevComponents.DotNetBar.RibbonBar processRibbonBar;
        private DevComponents.DotNetBar.ButtonItem startProcessButton;
        private DevComponents.DotNetBar.ButtonItem undoProcessButton;
        private MapView mapView;
        private DevComponents.DotNetBar.LabelItem statusLabel;
        private DevComponents.DotNetBar.SliderItem statusSlider;
        private System.Windows.Forms.ColumnHeader dataColumnHeader;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevComponents.DotNetBar.ButtonItem reprojectAsButton;
        private DevComponents.DotNetBar.ButtonItem deleteButton;
        private RunningForm progressForm;
    }
}
