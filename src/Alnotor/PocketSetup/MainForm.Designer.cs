namespace Alnotor.PocketSetup
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.waitPanel = new System.Windows.Forms.Panel();
            this.waitLabel = new System.Windows.Forms.Label();
            this.activeSyncLinkLabel = new System.Windows.Forms.LinkLabel();
            this.deviceManager32LinkLabel = new System.Windows.Forms.LinkLabel();
            this.deviceManager64LinkLabel = new System.Windows.Forms.LinkLabel();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.presetLabel = new System.Windows.Forms.Label();
            this.presetsBox = new System.Windows.Forms.ComboBox();
            this.loadPresetButton = new System.Windows.Forms.Button();
            this.notFoundDeviceLabel = new System.Windows.Forms.Label();
            this.tsdPictureBox = new System.Windows.Forms.PictureBox();
            this.configSelectPanel = new System.Windows.Forms.Panel();
            this.configLabel = new System.Windows.Forms.Label();
            this.chooseConfigComboBox = new System.Windows.Forms.ComboBox();
            this.loadConfigCircle = new MRG.Controls.UI.LoadingCircle();
            this.authorLabel = new System.Windows.Forms.Label();
            this.configAuthorLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.configDateLabel = new System.Windows.Forms.Label();
            this.descrLabel = new System.Windows.Forms.Label();
            this.configDescrLabel = new System.Windows.Forms.Label();
            this.serverConfigBox = new System.Windows.Forms.GroupBox();
            this.webServiceUrlTextBox = new System.Windows.Forms.ComboBox();
            this.gzipBox = new System.Windows.Forms.CheckBox();
            this.checkConnectionButton = new System.Windows.Forms.Button();
            this.simplePropsPanel = new System.Windows.Forms.Panel();
            this.checkConnectionLabel = new System.Windows.Forms.Label();
            this.checkConnectionBox = new System.Windows.Forms.TextBox();
            this.noOnlineSyncBox = new System.Windows.Forms.CheckBox();
            this.syncOnlineLabel = new System.Windows.Forms.Label();
            this.syncOnlineBox = new System.Windows.Forms.NumericUpDown();
            this.versionLabel = new System.Windows.Forms.Label();
            this.versionBox = new System.Windows.Forms.ComboBox();
            this.networkNameLabel = new System.Windows.Forms.Label();
            this.networkNameBox = new System.Windows.Forms.TextBox();
            this.soundsBox = new System.Windows.Forms.CheckBox();
            this.vibrateBox = new System.Windows.Forms.CheckBox();
            this.vibrateDeviceBox = new System.Windows.Forms.NumericUpDown();
            this.autorunBox = new System.Windows.Forms.CheckBox();
            this.docStorageGroupBox = new System.Windows.Forms.GroupBox();
            this.defaultPathButton = new System.Windows.Forms.RadioButton();
            this.modPathButton = new System.Windows.Forms.RadioButton();
            this.whdocsBox = new System.Windows.Forms.ComboBox();
            this.advPropsPanel = new System.Windows.Forms.Panel();
            this.advServerPropsPanel = new System.Windows.Forms.Panel();
            this.userLabel = new System.Windows.Forms.Label();
            this.userTextBox = new System.Windows.Forms.TextBox();
            this.pswdLabel = new System.Windows.Forms.Label();
            this.pswdTextBox = new System.Windows.Forms.TextBox();
            this.domainLabel = new System.Windows.Forms.Label();
            this.domainTextBox = new System.Windows.Forms.TextBox();
            this.proxyLabel = new System.Windows.Forms.Label();
            this.proxyTextBox = new System.Windows.Forms.TextBox();
            this.docInfoLabel = new System.Windows.Forms.Label();
            this.docInfoBox = new System.Windows.Forms.TextBox();
            this.blockWindowLabel = new System.Windows.Forms.Label();
            this.blockWindowBox = new System.Windows.Forms.TextBox();
            this.changeUserLabel = new System.Windows.Forms.Label();
            this.changeUserBox = new System.Windows.Forms.TextBox();
            this.barcodeDocLabel = new System.Windows.Forms.Label();
            this.barcodeDocBox = new System.Windows.Forms.TextBox();
            this.escLabel = new System.Windows.Forms.Label();
            this.escComboBox = new System.Windows.Forms.ComboBox();
            this.enterLabel = new System.Windows.Forms.Label();
            this.enterComboBox = new System.Windows.Forms.ComboBox();
            this.delayConnectionLabel = new System.Windows.Forms.Label();
            this.delayConnectionBox = new System.Windows.Forms.NumericUpDown();
            this.syncTimeBox = new System.Windows.Forms.CheckBox();
            this.blockBox = new System.Windows.Forms.CheckBox();
            this.processLogBox = new System.Windows.Forms.CheckBox();
            this.kioskBox = new System.Windows.Forms.CheckBox();
            this.nomenuBox = new System.Windows.Forms.CheckBox();
            this.deviceCodeLabel = new System.Windows.Forms.Label();
            this.deviceCodeTextBox = new System.Windows.Forms.TextBox();
            this.getDeviceCodeButton = new System.Windows.Forms.Button();
            this.copyToBufferButton = new System.Windows.Forms.Button();
            this.advOpsButton = new System.Windows.Forms.Button();
            this.addinsButton = new System.Windows.Forms.Button();
            this.setupButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.terminalTimer = new System.Windows.Forms.Timer(this.components);
            this.waitPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.configSelectPanel.SuspendLayout();
            this.serverConfigBox.SuspendLayout();
            this.simplePropsPanel.SuspendLayout();
            this.docStorageGroupBox.SuspendLayout();
            this.advPropsPanel.SuspendLayout();
            this.advServerPropsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tsdPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncOnlineBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vibrateDeviceBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayConnectionBox)).BeginInit();
            this.SuspendLayout();
            // 
            // waitPanel
            // 
            this.waitPanel.Controls.Add(this.waitLabel);
            this.waitPanel.Controls.Add(this.activeSyncLinkLabel);
            this.waitPanel.Controls.Add(this.deviceManager32LinkLabel);
            this.waitPanel.Controls.Add(this.deviceManager64LinkLabel);
            this.waitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.waitPanel.Location = new System.Drawing.Point(0, 0);
            this.waitPanel.Name = "waitPanel";
            this.waitPanel.Size = new System.Drawing.Size(600, 560);
            this.waitPanel.TabIndex = 0;
            // 
            // waitLabel
            // 
            this.waitLabel.Location = new System.Drawing.Point(40, 180);
            this.waitLabel.Name = "waitLabel";
            this.waitLabel.Size = new System.Drawing.Size(520, 60);
            this.waitLabel.TabIndex = 0;
            this.waitLabel.Text = "Подключите терминал к компьютеру. Для связи с терминалом нужна программа ActiveSync (Windows XP) или Центр устройств Windows Mobile (Windows Vista и новее). Ожидание подключения терминала...";
            // 
            // activeSyncLinkLabel
            // 
            this.activeSyncLinkLabel.Location = new System.Drawing.Point(40, 250);
            this.activeSyncLinkLabel.Name = "activeSyncLinkLabel";
            this.activeSyncLinkLabel.Size = new System.Drawing.Size(520, 20);
            this.activeSyncLinkLabel.TabIndex = 1;
            this.activeSyncLinkLabel.Text = "Скачать ActiveSync";
            this.activeSyncLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.activeSyncLinkLabel_LinkClicked);
            // 
            // deviceManager32LinkLabel
            // 
            this.deviceManager32LinkLabel.Location = new System.Drawing.Point(40, 275);
            this.deviceManager32LinkLabel.Name = "deviceManager32LinkLabel";
            this.deviceManager32LinkLabel.Size = new System.Drawing.Size(520, 20);
            this.deviceManager32LinkLabel.TabIndex = 2;
            this.deviceManager32LinkLabel.Text = "Скачать Центр устройств Windows Mobile (32 бит)";
            this.deviceManager32LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.deviceManager32LinkLabel_LinkClicked);
            // 
            // deviceManager64LinkLabel
            // 
            this.deviceManager64LinkLabel.Location = new System.Drawing.Point(40, 300);
            this.deviceManager64LinkLabel.Name = "deviceManager64LinkLabel";
            this.deviceManager64LinkLabel.Size = new System.Drawing.Size(520, 20);
            this.deviceManager64LinkLabel.TabIndex = 3;
            this.deviceManager64LinkLabel.Text = "Скачать Центр устройств Windows Mobile (64 бит)";
            this.deviceManager64LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.deviceManager64LinkLabel_LinkClicked);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.presetLabel);
            this.mainPanel.Controls.Add(this.presetsBox);
            this.mainPanel.Controls.Add(this.loadPresetButton);
            this.mainPanel.Controls.Add(this.notFoundDeviceLabel);
            this.mainPanel.Controls.Add(this.tsdPictureBox);
            this.mainPanel.Controls.Add(this.configSelectPanel);
            this.mainPanel.Controls.Add(this.serverConfigBox);
            this.mainPanel.Controls.Add(this.simplePropsPanel);
            this.mainPanel.Controls.Add(this.advPropsPanel);
            this.mainPanel.Controls.Add(this.deviceCodeLabel);
            this.mainPanel.Controls.Add(this.deviceCodeTextBox);
            this.mainPanel.Controls.Add(this.getDeviceCodeButton);
            this.mainPanel.Controls.Add(this.copyToBufferButton);
            this.mainPanel.Controls.Add(this.advOpsButton);
            this.mainPanel.Controls.Add(this.addinsButton);
            this.mainPanel.Controls.Add(this.setupButton);
            this.mainPanel.Controls.Add(this.exitButton);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(600, 560);
            this.mainPanel.TabIndex = 1;
            this.mainPanel.Visible = false;
            // 
            // presetLabel
            // 
            this.presetLabel.Location = new System.Drawing.Point(12, 15);
            this.presetLabel.Name = "presetLabel";
            this.presetLabel.Size = new System.Drawing.Size(75, 20);
            this.presetLabel.TabIndex = 0;
            this.presetLabel.Text = "Терминал:";
            // 
            // presetsBox
            // 
            this.presetsBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.presetsBox.Location = new System.Drawing.Point(90, 12);
            this.presetsBox.Name = "presetsBox";
            this.presetsBox.Size = new System.Drawing.Size(250, 21);
            this.presetsBox.TabIndex = 1;
            this.presetsBox.SelectedIndexChanged += new System.EventHandler(this.presetsBox_SelectedIndexChanged);
            // 
            // loadPresetButton
            // 
            this.loadPresetButton.Location = new System.Drawing.Point(346, 11);
            this.loadPresetButton.Name = "loadPresetButton";
            this.loadPresetButton.Size = new System.Drawing.Size(120, 23);
            this.loadPresetButton.TabIndex = 2;
            this.loadPresetButton.Text = "Загрузить настройки";
            this.loadPresetButton.Click += new System.EventHandler(this.loadPresetButton_Click);
            // 
            // notFoundDeviceLabel
            // 
            this.notFoundDeviceLabel.ForeColor = System.Drawing.Color.Red;
            this.notFoundDeviceLabel.Location = new System.Drawing.Point(90, 38);
            this.notFoundDeviceLabel.Name = "notFoundDeviceLabel";
            this.notFoundDeviceLabel.Size = new System.Drawing.Size(380, 18);
            this.notFoundDeviceLabel.TabIndex = 3;
            this.notFoundDeviceLabel.Text = "Модель терминала не определена, выберите ее из списка.";
            this.notFoundDeviceLabel.Visible = false;
            // 
            // tsdPictureBox
            // 
            this.tsdPictureBox.Location = new System.Drawing.Point(480, 12);
            this.tsdPictureBox.Name = "tsdPictureBox";
            this.tsdPictureBox.Size = new System.Drawing.Size(108, 140);
            this.tsdPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.tsdPictureBox.TabIndex = 4;
            // 
            // configSelectPanel
            // 
            this.configSelectPanel.Controls.Add(this.configLabel);
            this.configSelectPanel.Controls.Add(this.chooseConfigComboBox);
            this.configSelectPanel.Controls.Add(this.loadConfigCircle);
            this.configSelectPanel.Controls.Add(this.authorLabel);
            this.configSelectPanel.Controls.Add(this.configAuthorLabel);
            this.configSelectPanel.Controls.Add(this.dateLabel);
            this.configSelectPanel.Controls.Add(this.configDateLabel);
            this.configSelectPanel.Controls.Add(this.descrLabel);
            this.configSelectPanel.Controls.Add(this.configDescrLabel);
            this.configSelectPanel.Location = new System.Drawing.Point(12, 60);
            this.configSelectPanel.Name = "configSelectPanel";
            this.configSelectPanel.Size = new System.Drawing.Size(460, 95);
            this.configSelectPanel.TabIndex = 5;
            // 
            // configLabel
            // 
            this.configLabel.Location = new System.Drawing.Point(0, 3);
            this.configLabel.Name = "configLabel";
            this.configLabel.Size = new System.Drawing.Size(78, 20);
            this.configLabel.TabIndex = 0;
            this.configLabel.Text = "Конфигурация:";
            // 
            // chooseConfigComboBox
            // 
            this.chooseConfigComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chooseConfigComboBox.Location = new System.Drawing.Point(78, 0);
            this.chooseConfigComboBox.Name = "chooseConfigComboBox";
            this.chooseConfigComboBox.Size = new System.Drawing.Size(300, 21);
            this.chooseConfigComboBox.TabIndex = 1;
            this.chooseConfigComboBox.SelectedIndexChanged += new System.EventHandler(this.chooseConfigComboBox_SelectedIndexChanged);
            // 
            // loadConfigCircle
            // 
            this.loadConfigCircle.Location = new System.Drawing.Point(384, 0);
            this.loadConfigCircle.Name = "loadConfigCircle";
            this.loadConfigCircle.Size = new System.Drawing.Size(24, 24);
            this.loadConfigCircle.TabIndex = 2;
            this.loadConfigCircle.Visible = false;
            // 
            // authorLabel
            // 
            this.authorLabel.Location = new System.Drawing.Point(0, 30);
            this.authorLabel.Name = "authorLabel";
            this.authorLabel.Size = new System.Drawing.Size(78, 18);
            this.authorLabel.TabIndex = 3;
            this.authorLabel.Text = "Автор:";
            // 
            // configAuthorLabel
            // 
            this.configAuthorLabel.Location = new System.Drawing.Point(78, 30);
            this.configAuthorLabel.Name = "configAuthorLabel";
            this.configAuthorLabel.Size = new System.Drawing.Size(380, 18);
            this.configAuthorLabel.TabIndex = 4;
            this.configAuthorLabel.Text = "не выбрана";
            // 
            // dateLabel
            // 
            this.dateLabel.Location = new System.Drawing.Point(0, 50);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(78, 18);
            this.dateLabel.TabIndex = 5;
            this.dateLabel.Text = "Дата:";
            // 
            // configDateLabel
            // 
            this.configDateLabel.Location = new System.Drawing.Point(78, 50);
            this.configDateLabel.Name = "configDateLabel";
            this.configDateLabel.Size = new System.Drawing.Size(380, 18);
            this.configDateLabel.TabIndex = 6;
            this.configDateLabel.Text = "не выбрана";
            // 
            // descrLabel
            // 
            this.descrLabel.Location = new System.Drawing.Point(0, 70);
            this.descrLabel.Name = "descrLabel";
            this.descrLabel.Size = new System.Drawing.Size(78, 18);
            this.descrLabel.TabIndex = 7;
            this.descrLabel.Text = "Описание:";
            // 
            // configDescrLabel
            // 
            this.configDescrLabel.Location = new System.Drawing.Point(78, 70);
            this.configDescrLabel.Name = "configDescrLabel";
            this.configDescrLabel.Size = new System.Drawing.Size(380, 18);
            this.configDescrLabel.TabIndex = 8;
            this.configDescrLabel.Text = "не выбрана";
            // 
            // serverConfigBox
            // 
            this.serverConfigBox.Controls.Add(this.webServiceUrlTextBox);
            this.serverConfigBox.Controls.Add(this.gzipBox);
            this.serverConfigBox.Controls.Add(this.checkConnectionButton);
            this.serverConfigBox.Location = new System.Drawing.Point(12, 158);
            this.serverConfigBox.Name = "serverConfigBox";
            this.serverConfigBox.Size = new System.Drawing.Size(576, 50);
            this.serverConfigBox.TabIndex = 6;
            this.serverConfigBox.Text = "Адрес сервера";
            // 
            // webServiceUrlTextBox
            // 
            this.webServiceUrlTextBox.Location = new System.Drawing.Point(10, 19);
            this.webServiceUrlTextBox.Name = "webServiceUrlTextBox";
            this.webServiceUrlTextBox.Size = new System.Drawing.Size(300, 21);
            this.webServiceUrlTextBox.TabIndex = 0;
            this.webServiceUrlTextBox.TextChanged += new System.EventHandler(this.webServiceUrlTextBox_TextChanged);
            this.webServiceUrlTextBox.Leave += new System.EventHandler(this.webServiceUrlTextBox_Leave);
            this.webServiceUrlTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.webServiceUrlTextBox_KeyDown);
            // 
            // gzipBox
            // 
            this.gzipBox.Location = new System.Drawing.Point(320, 20);
            this.gzipBox.Name = "gzipBox";
            this.gzipBox.Size = new System.Drawing.Size(110, 20);
            this.gzipBox.TabIndex = 1;
            this.gzipBox.Text = "Сжатие данных";
            // 
            // checkConnectionButton
            // 
            this.checkConnectionButton.Location = new System.Drawing.Point(440, 18);
            this.checkConnectionButton.Name = "checkConnectionButton";
            this.checkConnectionButton.Size = new System.Drawing.Size(126, 23);
            this.checkConnectionButton.TabIndex = 2;
            this.checkConnectionButton.Text = "Проверить связь";
            this.checkConnectionButton.Click += new System.EventHandler(this.checkConnectionButton_Click);
            // 
            // simplePropsPanel
            // 
            this.simplePropsPanel.Controls.Add(this.checkConnectionLabel);
            this.simplePropsPanel.Controls.Add(this.checkConnectionBox);
            this.simplePropsPanel.Controls.Add(this.noOnlineSyncBox);
            this.simplePropsPanel.Controls.Add(this.syncOnlineLabel);
            this.simplePropsPanel.Controls.Add(this.syncOnlineBox);
            this.simplePropsPanel.Controls.Add(this.versionLabel);
            this.simplePropsPanel.Controls.Add(this.versionBox);
            this.simplePropsPanel.Controls.Add(this.networkNameLabel);
            this.simplePropsPanel.Controls.Add(this.networkNameBox);
            this.simplePropsPanel.Controls.Add(this.soundsBox);
            this.simplePropsPanel.Controls.Add(this.vibrateBox);
            this.simplePropsPanel.Controls.Add(this.vibrateDeviceBox);
            this.simplePropsPanel.Controls.Add(this.autorunBox);
            this.simplePropsPanel.Controls.Add(this.docStorageGroupBox);
            this.simplePropsPanel.Location = new System.Drawing.Point(12, 212);
            this.simplePropsPanel.Name = "simplePropsPanel";
            this.simplePropsPanel.Size = new System.Drawing.Size(576, 260);
            this.simplePropsPanel.TabIndex = 7;
            // 
            // checkConnectionLabel
            // 
            this.checkConnectionLabel.Location = new System.Drawing.Point(0, 3);
            this.checkConnectionLabel.Name = "checkConnectionLabel";
            this.checkConnectionLabel.Size = new System.Drawing.Size(220, 18);
            this.checkConnectionLabel.TabIndex = 0;
            this.checkConnectionLabel.Text = "Проверка соединения, сек:";
            // 
            // checkConnectionBox
            // 
            this.checkConnectionBox.Location = new System.Drawing.Point(225, 0);
            this.checkConnectionBox.Name = "checkConnectionBox";
            this.checkConnectionBox.Size = new System.Drawing.Size(60, 20);
            this.checkConnectionBox.TabIndex = 1;
            // 
            // noOnlineSyncBox
            // 
            this.noOnlineSyncBox.Location = new System.Drawing.Point(0, 26);
            this.noOnlineSyncBox.Name = "noOnlineSyncBox";
            this.noOnlineSyncBox.Size = new System.Drawing.Size(270, 20);
            this.noOnlineSyncBox.TabIndex = 2;
            this.noOnlineSyncBox.Text = "Не выполнять онлайн-синхронизацию";
            this.noOnlineSyncBox.CheckedChanged += new System.EventHandler(this.noOnlineSyncBox_CheckedChanged);
            // 
            // syncOnlineLabel
            // 
            this.syncOnlineLabel.Location = new System.Drawing.Point(0, 51);
            this.syncOnlineLabel.Name = "syncOnlineLabel";
            this.syncOnlineLabel.Size = new System.Drawing.Size(220, 18);
            this.syncOnlineLabel.TabIndex = 3;
            this.syncOnlineLabel.Text = "Интервал онлайн-синхронизации, сек:";
            // 
            // syncOnlineBox
            // 
            this.syncOnlineBox.Location = new System.Drawing.Point(225, 49);
            this.syncOnlineBox.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            this.syncOnlineBox.Name = "syncOnlineBox";
            this.syncOnlineBox.Size = new System.Drawing.Size(60, 20);
            this.syncOnlineBox.TabIndex = 4;
            // 
            // versionLabel
            // 
            this.versionLabel.Location = new System.Drawing.Point(0, 78);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(220, 18);
            this.versionLabel.TabIndex = 5;
            this.versionLabel.Text = "Версия ОС терминала:";
            // 
            // versionBox
            // 
            this.versionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.versionBox.Items.AddRange(new object[] {
            "Автоматически",
            "Windows Mobile",
            "WinCE"});
            this.versionBox.Location = new System.Drawing.Point(225, 75);
            this.versionBox.Name = "versionBox";
            this.versionBox.Size = new System.Drawing.Size(150, 21);
            this.versionBox.TabIndex = 6;
            this.versionBox.SelectedIndexChanged += new System.EventHandler(this.versionBox_SelectedIndexChanged);
            // 
            // networkNameLabel
            // 
            this.networkNameLabel.Location = new System.Drawing.Point(0, 104);
            this.networkNameLabel.Name = "networkNameLabel";
            this.networkNameLabel.Size = new System.Drawing.Size(220, 18);
            this.networkNameLabel.TabIndex = 7;
            this.networkNameLabel.Text = "Сетевое имя терминала:";
            // 
            // networkNameBox
            // 
            this.networkNameBox.Location = new System.Drawing.Point(225, 101);
            this.networkNameBox.Name = "networkNameBox";
            this.networkNameBox.Size = new System.Drawing.Size(150, 20);
            this.networkNameBox.TabIndex = 8;
            // 
            // soundsBox
            // 
            this.soundsBox.Location = new System.Drawing.Point(390, 0);
            this.soundsBox.Name = "soundsBox";
            this.soundsBox.Size = new System.Drawing.Size(180, 20);
            this.soundsBox.TabIndex = 9;
            this.soundsBox.Text = "Звуковые сигналы";
            // 
            // vibrateBox
            // 
            this.vibrateBox.Location = new System.Drawing.Point(390, 26);
            this.vibrateBox.Name = "vibrateBox";
            this.vibrateBox.Size = new System.Drawing.Size(110, 20);
            this.vibrateBox.TabIndex = 10;
            this.vibrateBox.Text = "Вибрация";
            this.vibrateBox.CheckedChanged += new System.EventHandler(this.vibrateBox_CheckedChanged);
            // 
            // vibrateDeviceBox
            // 
            this.vibrateDeviceBox.Location = new System.Drawing.Point(505, 25);
            this.vibrateDeviceBox.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            this.vibrateDeviceBox.Name = "vibrateDeviceBox";
            this.vibrateDeviceBox.Size = new System.Drawing.Size(60, 20);
            this.vibrateDeviceBox.TabIndex = 11;
            this.vibrateDeviceBox.Enabled = false;
            // 
            // autorunBox
            // 
            this.autorunBox.Location = new System.Drawing.Point(390, 52);
            this.autorunBox.Name = "autorunBox";
            this.autorunBox.Size = new System.Drawing.Size(180, 20);
            this.autorunBox.TabIndex = 12;
            this.autorunBox.Text = "Автозапуск программы";
            // 
            // docStorageGroupBox
            // 
            this.docStorageGroupBox.Controls.Add(this.defaultPathButton);
            this.docStorageGroupBox.Controls.Add(this.modPathButton);
            this.docStorageGroupBox.Controls.Add(this.whdocsBox);
            this.docStorageGroupBox.Location = new System.Drawing.Point(0, 132);
            this.docStorageGroupBox.Name = "docStorageGroupBox";
            this.docStorageGroupBox.Size = new System.Drawing.Size(576, 80);
            this.docStorageGroupBox.TabIndex = 13;
            this.docStorageGroupBox.Text = "Хранение документов";
            // 
            // defaultPathButton
            // 
            this.defaultPathButton.Location = new System.Drawing.Point(10, 20);
            this.defaultPathButton.Name = "defaultPathButton";
            this.defaultPathButton.Size = new System.Drawing.Size(250, 20);
            this.defaultPathButton.TabIndex = 0;
            this.defaultPathButton.Text = "В папке Documents программы";
            this.defaultPathButton.Checked = true;
            this.defaultPathButton.CheckedChanged += new System.EventHandler(this.defaultPathButton_CheckedChanged);
            // 
            // modPathButton
            // 
            this.modPathButton.Location = new System.Drawing.Point(10, 47);
            this.modPathButton.Name = "modPathButton";
            this.modPathButton.Size = new System.Drawing.Size(120, 20);
            this.modPathButton.TabIndex = 1;
            this.modPathButton.Text = "Другая папка:";
            // 
            // whdocsBox
            // 
            this.whdocsBox.Location = new System.Drawing.Point(135, 46);
            this.whdocsBox.Name = "whdocsBox";
            this.whdocsBox.Size = new System.Drawing.Size(300, 21);
            this.whdocsBox.TabIndex = 2;
            this.whdocsBox.Enabled = false;
            this.whdocsBox.TextChanged += new System.EventHandler(this.whdocsBox_TextChanged);
            // 
            // advPropsPanel
            // 
            this.advPropsPanel.Controls.Add(this.advServerPropsPanel);
            this.advPropsPanel.Controls.Add(this.docInfoLabel);
            this.advPropsPanel.Controls.Add(this.docInfoBox);
            this.advPropsPanel.Controls.Add(this.blockWindowLabel);
            this.advPropsPanel.Controls.Add(this.blockWindowBox);
            this.advPropsPanel.Controls.Add(this.changeUserLabel);
            this.advPropsPanel.Controls.Add(this.changeUserBox);
            this.advPropsPanel.Controls.Add(this.barcodeDocLabel);
            this.advPropsPanel.Controls.Add(this.barcodeDocBox);
            this.advPropsPanel.Controls.Add(this.escLabel);
            this.advPropsPanel.Controls.Add(this.escComboBox);
            this.advPropsPanel.Controls.Add(this.enterLabel);
            this.advPropsPanel.Controls.Add(this.enterComboBox);
            this.advPropsPanel.Controls.Add(this.delayConnectionLabel);
            this.advPropsPanel.Controls.Add(this.delayConnectionBox);
            this.advPropsPanel.Controls.Add(this.syncTimeBox);
            this.advPropsPanel.Controls.Add(this.blockBox);
            this.advPropsPanel.Controls.Add(this.processLogBox);
            this.advPropsPanel.Controls.Add(this.kioskBox);
            this.advPropsPanel.Controls.Add(this.nomenuBox);
            this.advPropsPanel.Location = new System.Drawing.Point(12, 212);
            this.advPropsPanel.Name = "advPropsPanel";
            this.advPropsPanel.Size = new System.Drawing.Size(576, 260);
            this.advPropsPanel.TabIndex = 8;
            this.advPropsPanel.Visible = false;
            // 
            // advServerPropsPanel
            // 
            this.advServerPropsPanel.Controls.Add(this.userLabel);
            this.advServerPropsPanel.Controls.Add(this.userTextBox);
            this.advServerPropsPanel.Controls.Add(this.pswdLabel);
            this.advServerPropsPanel.Controls.Add(this.pswdTextBox);
            this.advServerPropsPanel.Controls.Add(this.domainLabel);
            this.advServerPropsPanel.Controls.Add(this.domainTextBox);
            this.advServerPropsPanel.Controls.Add(this.proxyLabel);
            this.advServerPropsPanel.Controls.Add(this.proxyTextBox);
            this.advServerPropsPanel.Location = new System.Drawing.Point(0, 0);
            this.advServerPropsPanel.Name = "advServerPropsPanel";
            this.advServerPropsPanel.Size = new System.Drawing.Size(576, 56);
            this.advServerPropsPanel.TabIndex = 0;
            // 
            // userLabel
            // 
            this.userLabel.Location = new System.Drawing.Point(0, 3);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(90, 18);
            this.userLabel.TabIndex = 0;
            this.userLabel.Text = "Пользователь:";
            // 
            // userTextBox
            // 
            this.userTextBox.Location = new System.Drawing.Point(95, 0);
            this.userTextBox.Name = "userTextBox";
            this.userTextBox.Size = new System.Drawing.Size(180, 20);
            this.userTextBox.TabIndex = 1;
            // 
            // pswdLabel
            // 
            this.pswdLabel.Location = new System.Drawing.Point(290, 3);
            this.pswdLabel.Name = "pswdLabel";
            this.pswdLabel.Size = new System.Drawing.Size(90, 18);
            this.pswdLabel.TabIndex = 2;
            this.pswdLabel.Text = "Пароль:";
            // 
            // pswdTextBox
            // 
            this.pswdTextBox.Location = new System.Drawing.Point(385, 0);
            this.pswdTextBox.Name = "pswdTextBox";
            this.pswdTextBox.Size = new System.Drawing.Size(180, 20);
            this.pswdTextBox.TabIndex = 3;
            this.pswdTextBox.UseSystemPasswordChar = true;
            // 
            // domainLabel
            // 
            this.domainLabel.Location = new System.Drawing.Point(0, 31);
            this.domainLabel.Name = "domainLabel";
            this.domainLabel.Size = new System.Drawing.Size(90, 18);
            this.domainLabel.TabIndex = 4;
            this.domainLabel.Text = "Домен:";
            // 
            // domainTextBox
            // 
            this.domainTextBox.Location = new System.Drawing.Point(95, 28);
            this.domainTextBox.Name = "domainTextBox";
            this.domainTextBox.Size = new System.Drawing.Size(180, 20);
            this.domainTextBox.TabIndex = 5;
            // 
            // proxyLabel
            // 
            this.proxyLabel.Location = new System.Drawing.Point(290, 31);
            this.proxyLabel.Name = "proxyLabel";
            this.proxyLabel.Size = new System.Drawing.Size(90, 18);
            this.proxyLabel.TabIndex = 6;
            this.proxyLabel.Text = "Прокси:";
            // 
            // proxyTextBox
            // 
            this.proxyTextBox.Location = new System.Drawing.Point(385, 28);
            this.proxyTextBox.Name = "proxyTextBox";
            this.proxyTextBox.Size = new System.Drawing.Size(180, 20);
            this.proxyTextBox.TabIndex = 7;
            // 
            // docInfoLabel
            // 
            this.docInfoLabel.Location = new System.Drawing.Point(0, 65);
            this.docInfoLabel.Name = "docInfoLabel";
            this.docInfoLabel.Size = new System.Drawing.Size(190, 18);
            this.docInfoLabel.TabIndex = 1;
            this.docInfoLabel.Text = "Информация о документе:";
            // 
            // docInfoBox
            // 
            this.docInfoBox.Location = new System.Drawing.Point(195, 62);
            this.docInfoBox.Name = "docInfoBox";
            this.docInfoBox.Size = new System.Drawing.Size(80, 20);
            this.docInfoBox.TabIndex = 2;
            // 
            // blockWindowLabel
            // 
            this.blockWindowLabel.Location = new System.Drawing.Point(290, 65);
            this.blockWindowLabel.Name = "blockWindowLabel";
            this.blockWindowLabel.Size = new System.Drawing.Size(190, 18);
            this.blockWindowLabel.TabIndex = 3;
            this.blockWindowLabel.Text = "Окно блокировки:";
            // 
            // blockWindowBox
            // 
            this.blockWindowBox.Location = new System.Drawing.Point(485, 62);
            this.blockWindowBox.Name = "blockWindowBox";
            this.blockWindowBox.Size = new System.Drawing.Size(80, 20);
            this.blockWindowBox.TabIndex = 4;
            // 
            // changeUserLabel
            // 
            this.changeUserLabel.Location = new System.Drawing.Point(0, 91);
            this.changeUserLabel.Name = "changeUserLabel";
            this.changeUserLabel.Size = new System.Drawing.Size(190, 18);
            this.changeUserLabel.TabIndex = 5;
            this.changeUserLabel.Text = "Смена пользователя:";
            // 
            // changeUserBox
            // 
            this.changeUserBox.Location = new System.Drawing.Point(195, 88);
            this.changeUserBox.Name = "changeUserBox";
            this.changeUserBox.Size = new System.Drawing.Size(80, 20);
            this.changeUserBox.TabIndex = 6;
            // 
            // barcodeDocLabel
            // 
            this.barcodeDocLabel.Location = new System.Drawing.Point(290, 91);
            this.barcodeDocLabel.Name = "barcodeDocLabel";
            this.barcodeDocLabel.Size = new System.Drawing.Size(190, 18);
            this.barcodeDocLabel.TabIndex = 7;
            this.barcodeDocLabel.Text = "Штрихкод документа:";
            // 
            // barcodeDocBox
            // 
            this.barcodeDocBox.Location = new System.Drawing.Point(485, 88);
            this.barcodeDocBox.Name = "barcodeDocBox";
            this.barcodeDocBox.Size = new System.Drawing.Size(80, 20);
            this.barcodeDocBox.TabIndex = 8;
            // 
            // escLabel
            // 
            this.escLabel.Location = new System.Drawing.Point(0, 117);
            this.escLabel.Name = "escLabel";
            this.escLabel.Size = new System.Drawing.Size(190, 18);
            this.escLabel.TabIndex = 9;
            this.escLabel.Text = "Клавиша Escape:";
            // 
            // escComboBox
            // 
            this.escComboBox.Location = new System.Drawing.Point(195, 114);
            this.escComboBox.Name = "escComboBox";
            this.escComboBox.Size = new System.Drawing.Size(80, 21);
            this.escComboBox.TabIndex = 10;
            // 
            // enterLabel
            // 
            this.enterLabel.Location = new System.Drawing.Point(290, 117);
            this.enterLabel.Name = "enterLabel";
            this.enterLabel.Size = new System.Drawing.Size(190, 18);
            this.enterLabel.TabIndex = 11;
            this.enterLabel.Text = "Клавиша Enter:";
            // 
            // enterComboBox
            // 
            this.enterComboBox.Location = new System.Drawing.Point(485, 114);
            this.enterComboBox.Name = "enterComboBox";
            this.enterComboBox.Size = new System.Drawing.Size(80, 21);
            this.enterComboBox.TabIndex = 12;
            // 
            // delayConnectionLabel
            // 
            this.delayConnectionLabel.Location = new System.Drawing.Point(0, 145);
            this.delayConnectionLabel.Name = "delayConnectionLabel";
            this.delayConnectionLabel.Size = new System.Drawing.Size(190, 18);
            this.delayConnectionLabel.TabIndex = 13;
            this.delayConnectionLabel.Text = "Задержка проверки связи, сек:";
            // 
            // delayConnectionBox
            // 
            this.delayConnectionBox.Location = new System.Drawing.Point(195, 143);
            this.delayConnectionBox.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.delayConnectionBox.Name = "delayConnectionBox";
            this.delayConnectionBox.Size = new System.Drawing.Size(80, 20);
            this.delayConnectionBox.TabIndex = 14;
            // 
            // syncTimeBox
            // 
            this.syncTimeBox.Location = new System.Drawing.Point(0, 172);
            this.syncTimeBox.Name = "syncTimeBox";
            this.syncTimeBox.Size = new System.Drawing.Size(270, 20);
            this.syncTimeBox.TabIndex = 15;
            this.syncTimeBox.Text = "Синхронизировать время с сервером";
            // 
            // blockBox
            // 
            this.blockBox.Location = new System.Drawing.Point(290, 172);
            this.blockBox.Name = "blockBox";
            this.blockBox.Size = new System.Drawing.Size(270, 20);
            this.blockBox.TabIndex = 16;
            this.blockBox.Text = "Режим блокировки";
            // 
            // processLogBox
            // 
            this.processLogBox.Location = new System.Drawing.Point(0, 198);
            this.processLogBox.Name = "processLogBox";
            this.processLogBox.Size = new System.Drawing.Size(270, 20);
            this.processLogBox.TabIndex = 17;
            this.processLogBox.Text = "Вести журнал работы";
            // 
            // kioskBox
            // 
            this.kioskBox.Location = new System.Drawing.Point(290, 198);
            this.kioskBox.Name = "kioskBox";
            this.kioskBox.Size = new System.Drawing.Size(270, 20);
            this.kioskBox.TabIndex = 18;
            this.kioskBox.Text = "Режим киоска";
            // 
            // nomenuBox
            // 
            this.nomenuBox.Location = new System.Drawing.Point(0, 224);
            this.nomenuBox.Name = "nomenuBox";
            this.nomenuBox.Size = new System.Drawing.Size(270, 20);
            this.nomenuBox.TabIndex = 19;
            this.nomenuBox.Text = "Скрыть меню";
            // 
            // deviceCodeLabel
            // 
            this.deviceCodeLabel.Location = new System.Drawing.Point(12, 485);
            this.deviceCodeLabel.Name = "deviceCodeLabel";
            this.deviceCodeLabel.Size = new System.Drawing.Size(100, 18);
            this.deviceCodeLabel.TabIndex = 9;
            this.deviceCodeLabel.Text = "Код терминала:";
            // 
            // deviceCodeTextBox
            // 
            this.deviceCodeTextBox.Location = new System.Drawing.Point(115, 482);
            this.deviceCodeTextBox.Name = "deviceCodeTextBox";
            this.deviceCodeTextBox.ReadOnly = true;
            this.deviceCodeTextBox.Size = new System.Drawing.Size(250, 20);
            this.deviceCodeTextBox.TabIndex = 10;
            // 
            // getDeviceCodeButton
            // 
            this.getDeviceCodeButton.Location = new System.Drawing.Point(372, 481);
            this.getDeviceCodeButton.Name = "getDeviceCodeButton";
            this.getDeviceCodeButton.Size = new System.Drawing.Size(105, 23);
            this.getDeviceCodeButton.TabIndex = 11;
            this.getDeviceCodeButton.Text = "Получить код";
            this.getDeviceCodeButton.Click += new System.EventHandler(this.getDeviceCodeButton_Click);
            // 
            // copyToBufferButton
            // 
            this.copyToBufferButton.Location = new System.Drawing.Point(483, 481);
            this.copyToBufferButton.Name = "copyToBufferButton";
            this.copyToBufferButton.Size = new System.Drawing.Size(105, 23);
            this.copyToBufferButton.TabIndex = 12;
            this.copyToBufferButton.Text = "Копировать";
            this.copyToBufferButton.Enabled = false;
            this.copyToBufferButton.Click += new System.EventHandler(this.copyToBufferButton_Click);
            // 
            // advOpsButton
            // 
            this.advOpsButton.Location = new System.Drawing.Point(12, 522);
            this.advOpsButton.Name = "advOpsButton";
            this.advOpsButton.Size = new System.Drawing.Size(170, 25);
            this.advOpsButton.TabIndex = 13;
            this.advOpsButton.Text = "Расширенные настройки...";
            this.advOpsButton.Click += new System.EventHandler(this.advOpsButton_Click);
            // 
            // addinsButton
            // 
            this.addinsButton.Location = new System.Drawing.Point(188, 522);
            this.addinsButton.Name = "addinsButton";
            this.addinsButton.Size = new System.Drawing.Size(110, 25);
            this.addinsButton.TabIndex = 14;
            this.addinsButton.Text = "Дополнения...";
            this.addinsButton.Click += new System.EventHandler(this.addinsButton_Click);
            // 
            // setupButton
            // 
            this.setupButton.Location = new System.Drawing.Point(396, 522);
            this.setupButton.Name = "setupButton";
            this.setupButton.Size = new System.Drawing.Size(100, 25);
            this.setupButton.TabIndex = 15;
            this.setupButton.Text = "Установить";
            this.setupButton.Enabled = false;
            this.setupButton.Click += new System.EventHandler(this.setupButton_Click);
            // 
            // exitButton
            // 
            this.exitButton.Location = new System.Drawing.Point(502, 522);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(86, 25);
            this.exitButton.TabIndex = 16;
            this.exitButton.Text = "Выход";
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // terminalTimer
            // 
            this.terminalTimer.Enabled = true;
            this.terminalTimer.Interval = 1000;
            this.terminalTimer.Tick += new System.EventHandler(this.terminalTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 560);
            this.Controls.Add(this.waitPanel);
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Установка клиента на терминал";
            ((System.ComponentModel.ISupportInitialize)(this.tsdPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncOnlineBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vibrateDeviceBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayConnectionBox)).EndInit();
            this.advServerPropsPanel.ResumeLayout(false);
            this.advPropsPanel.ResumeLayout(false);
            this.docStorageGroupBox.ResumeLayout(false);
            this.simplePropsPanel.ResumeLayout(false);
            this.serverConfigBox.ResumeLayout(false);
            this.configSelectPanel.ResumeLayout(false);
            this.mainPanel.ResumeLayout(false);
            this.waitPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel waitPanel;
        private System.Windows.Forms.Label waitLabel;
        private System.Windows.Forms.LinkLabel activeSyncLinkLabel;
        private System.Windows.Forms.LinkLabel deviceManager32LinkLabel;
        private System.Windows.Forms.LinkLabel deviceManager64LinkLabel;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label presetLabel;
        private System.Windows.Forms.ComboBox presetsBox;
        private System.Windows.Forms.Button loadPresetButton;
        private System.Windows.Forms.Label notFoundDeviceLabel;
        private System.Windows.Forms.PictureBox tsdPictureBox;
        private System.Windows.Forms.Panel configSelectPanel;
        private System.Windows.Forms.Label configLabel;
        private System.Windows.Forms.ComboBox chooseConfigComboBox;
        private MRG.Controls.UI.LoadingCircle loadConfigCircle;
        private System.Windows.Forms.Label authorLabel;
        private System.Windows.Forms.Label configAuthorLabel;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label configDateLabel;
        private System.Windows.Forms.Label descrLabel;
        private System.Windows.Forms.Label configDescrLabel;
        private System.Windows.Forms.GroupBox serverConfigBox;
        private System.Windows.Forms.ComboBox webServiceUrlTextBox;
        private System.Windows.Forms.CheckBox gzipBox;
        private System.Windows.Forms.Button checkConnectionButton;
        private System.Windows.Forms.Panel simplePropsPanel;
        private System.Windows.Forms.Label checkConnectionLabel;
        private System.Windows.Forms.TextBox checkConnectionBox;
        private System.Windows.Forms.CheckBox noOnlineSyncBox;
        private System.Windows.Forms.Label syncOnlineLabel;
        private System.Windows.Forms.NumericUpDown syncOnlineBox;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.ComboBox versionBox;
        private System.Windows.Forms.Label networkNameLabel;
        private System.Windows.Forms.TextBox networkNameBox;
        private System.Windows.Forms.CheckBox soundsBox;
        private System.Windows.Forms.CheckBox vibrateBox;
        private System.Windows.Forms.NumericUpDown vibrateDeviceBox;
        private System.Windows.Forms.CheckBox autorunBox;
        private System.Windows.Forms.GroupBox docStorageGroupBox;
        private System.Windows.Forms.RadioButton defaultPathButton;
        private System.Windows.Forms.RadioButton modPathButton;
        private System.Windows.Forms.ComboBox whdocsBox;
        private System.Windows.Forms.Panel advPropsPanel;
        private System.Windows.Forms.Panel advServerPropsPanel;
        private System.Windows.Forms.Label userLabel;
        private System.Windows.Forms.TextBox userTextBox;
        private System.Windows.Forms.Label pswdLabel;
        private System.Windows.Forms.TextBox pswdTextBox;
        private System.Windows.Forms.Label domainLabel;
        private System.Windows.Forms.TextBox domainTextBox;
        private System.Windows.Forms.Label proxyLabel;
        private System.Windows.Forms.TextBox proxyTextBox;
        private System.Windows.Forms.Label docInfoLabel;
        private System.Windows.Forms.TextBox docInfoBox;
        private System.Windows.Forms.Label blockWindowLabel;
        private System.Windows.Forms.TextBox blockWindowBox;
        private System.Windows.Forms.Label changeUserLabel;
        private System.Windows.Forms.TextBox changeUserBox;
        private System.Windows.Forms.Label barcodeDocLabel;
        private System.Windows.Forms.TextBox barcodeDocBox;
        private System.Windows.Forms.Label escLabel;
        private System.Windows.Forms.ComboBox escComboBox;
        private System.Windows.Forms.Label enterLabel;
        private System.Windows.Forms.ComboBox enterComboBox;
        private System.Windows.Forms.Label delayConnectionLabel;
        private System.Windows.Forms.NumericUpDown delayConnectionBox;
        private System.Windows.Forms.CheckBox syncTimeBox;
        private System.Windows.Forms.CheckBox blockBox;
        private System.Windows.Forms.CheckBox processLogBox;
        private System.Windows.Forms.CheckBox kioskBox;
        private System.Windows.Forms.CheckBox nomenuBox;
        private System.Windows.Forms.Label deviceCodeLabel;
        private System.Windows.Forms.TextBox deviceCodeTextBox;
        private System.Windows.Forms.Button getDeviceCodeButton;
        private System.Windows.Forms.Button copyToBufferButton;
        private System.Windows.Forms.Button advOpsButton;
        private System.Windows.Forms.Button addinsButton;
        private System.Windows.Forms.Button setupButton;
        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.Timer terminalTimer;
    }
}
