using System;

namespace zalsaRen.Graphics.Globalization
{
    /// <summary>
    /// The resource dictionray.
    /// </summary>
    public class ShellResourceDictionray
    {
        #region String that Appear In Setting Window

        /// <summary>
        /// Common: Loading Components...
        /// </summary>
        public string LoadingComponents = "载入组件";

        /// <summary>
        /// Common: Setting
        /// </summary>
        public string Setting = "设置";

        /// <summary>
        /// Common: Language
        /// </summary>
        public string Language = "语言";

        /// <summary>
        /// Common: Current Language
        /// </summary>
        public string CurrentLanguage = "简体中文";

        /// <summary>
        /// Common: Language ID
        /// </summary>
        public string LanguageID = "CN";

        /// <summary>
        /// Common: Appearance
        /// </summary>
        public string Appearance = "外观";

        /// <summary>
        /// Common: Flip Theme
        /// </summary>
        public string FlipTheme = "反转主题";

        /// <summary>
        /// Common: Change Flavor
        /// </summary>
        public string ChangeFlavor = "改变风格";

        /// <summary>
        /// Common: The setting will take affect next time the window opened.
        /// </summary>
        public string LangTakeAffectNextTime = "语言设定将在下一次启动时生效。";

        #endregion

        #region Runtime Preparing

        /// <summary>
        /// Common: Starting up
        /// </summary>
        public string StartUp = "正在启动...";

        /// <summary>
        /// StartUp: Loading UIs
        /// </summary>
        public string LoadingUI = "载入界面字符...";

        /// <summary>
        /// StartUp: Launching main window
        /// </summary>
        public string LaunchingUI = "启动主页面...";

        #endregion

        #region Common Strings that appear in main window
        /// <summary>
        /// for wav panel. Next Step
        /// </summary>
        public string NextStep = "下一步";
        /// <summary>
        /// Common: Cancel
        /// </summary>
        public string Cancel = "取消";
        /// <summary>
        /// Common: Previous Step
        /// </summary>
        public string PreviousStep = "上一步";
        /// <summary>
        /// Common: Restart
        /// </summary>
        public string Restart = "重新启动";
        /// <summary>
        /// Common: Start checking
        /// </summary>
        public string StartChecking = "开始检查";
        /// <summary>
        /// Common:Please wait
        /// </summary>
        public string PleaseWait = "请稍后";
        /// <summary>
        /// Common: Visit site
        /// </summary>
        public string VisitSite = "访问网站";
        #endregion

        #region Banner.
        /// <summary>
        /// Common. Banner Summary.
        /// </summary>
        public string BannerSummary = "cyreFen提供的文档格式检查服务";
        /// <summary>
        /// Common.Banner Detail.
        /// </summary>
        public string BannerDetail = "通过检查文档格式中的OpenXml节点结构，我们可以向您反馈文档中存在的许多格式问题。工作在搜有支持OpenXml的文档之上。访问网站了解更多。";
        #endregion

        #region Window Overview
        /// <summary>
        /// Overview Window: Welcome Guide
        /// </summary>
        public string OverviewAccentGuide = "欢迎...";

        /// <summary>
        /// Overview Window: Drop a file here
        /// </summary>
        public string OverviewSummary1 = "1.拖拽文档";

        /// <summary>
        /// Overview Window: Drop a file here
        /// </summary>
        public string OverviewDetail1 = "拖拽您的文档到这里以便开始检查。您的文档可以单不限于来自以下文字处理软件：支持OpenXml的Microsoft Office 2013,2010,2007或2003(若您的文档由非OpenXml格式转换而来，检查结果将包含错误。解决方案为粘贴到支持OpenXml的编辑器中重新保存); OpenOffice OpenXml，WPS Office OpenXml。在检查期间，请勿改动文档，以免修改无法同步到zalsaRen。";

        /// <summary>
        /// Overview Window: Select Checkers
        /// </summary>
        public string OverviewSummary2 = "2.选择检查内容和设置检查参数";

        /// <summary>
        /// Overview Window: Select Checkers
        /// </summary>
        public string OverviewDetail2 = "您将选择需要检查的内容。zalsaRen允许您自定义需要检查的文档部分。选择不同的部分以便覆盖全文检查。zalsaRen支持来自第三方的检查器。依据您的选择，检查需要不同的时间";

        /// <summary>
        /// Overview Window: View Report
        /// </summary>
        public string OverviewSummary3 = "3.查看报告";

        /// <summary>
        /// Overview Window: View Report
        /// </summary>
        public string OverviewDetail3 = "最后，zalsaRen将为您呈现检查报告。您可以依据实际情况进行取舍。";

        #endregion End Overview Window

        #region Drag Window
        /// <summary>
        /// Drag Window: Guide before dragging a file in
        /// </summary>
        public string DragAccentGuide = "开始拖拽...";
        /// <summary>
        /// Drag Window: Guide after dragging a file in
        /// </summary>
        public string DragLoose = "...松手！";
        /// <summary>
        /// Drag Window: Format error or in queue
        /// </summary>
        public string FormatErrorOrInQueueSummary = "当前文档格式错误或已存在队列中";
        /// <summary>
        /// Drag Window: Format error or in queue, and a guide.
        /// </summary>
        public string FormatErrorOrInQueueDetail = "必须拖拽.docx格式的文档，或添加了重复的文档";
        /// <summary>
        /// Drag Window: The success log, and a guide.
        /// </summary>
        public string DragSummary2 = "成功添加的文档：";
        /// <summary>
        /// Drag Window: The success log, and a guide.
        /// </summary>
        public string DragDetail1 = "继续拖拽，或按下一步继续";
        /// <summary>
        /// Drag Window: The success log, and a guide.
        /// </summary>
        public string DragSummary1 = "当前已成功添加{0}份文档";
        /// <summary>
        /// Drag Window: The fail log, and a guide
        /// </summary>
        public string DragSummary3 = "添加失败的文档：";
        #endregion

        #region Choosing checkers
        /// <summary>
        /// Choosing Checker Window: Guide for selecting a checker.  
        /// </summary>
        public string SelectingCheckerAccentGuide = "选择检查器...";
        /// <summary>
        /// Choosing Checkers Window: pick up checkers
        /// </summary>
        public string SelectingCheckerSummary1="选择不同的检查器以关注于您想检查的文档部分";
        /// <summary>
        /// Choosing Checkers Window: pick up checkers
        /// </summary>
        public string SelectingCheckerDetail1="选择不同的检查器需要耗费不同的时间。您可以选择最需要检查的内容。";
        /// <summary>
        /// Choosing Checkers: Notes
        /// </summary>
        public string SelectingCheckerSummary2="检查器的准确程度受到文件格式的影响";
        /// <summary>
        /// Choosing Checkers: Notes
        /// </summary>
        public string SelectingCheckerDetail2="通常，经过转换而来的OpenXml文档可能导致更多的检查错误。";
        #endregion 

        #region Selecting Standard Format File
        /// <summary>
        /// The drag-up guide Accent.
        /// </summary>
        public string SelectingStandardFormatAccentGuide = "选择标准格式文件";

        /// <summary>
        /// The drag-up guide Summary1.
        /// </summary>
        public string SelectingStandardFormatSummary1 = "首先选择一个标准文件。如果已经选择标准文件，则您需要验证它方可继续。";

        /// <summary>
        /// The drag-up guide Detail1.
        /// </summary>
        public string SelectingStandardFormatDetail1 = "有效的标准文件包含用于zalsaRen检查使用的特殊OpenXml标签。它们的命名URI为http://cyreFen.example/zalsaRen";

        /// <summary>
        /// StandardFormat Window string
        /// </summary>
        public string SelectingStandardFormatStandardFormatInUse = "正在使用的标准格式文件";

        /// <summary>
        /// StandardFormat Window string
        /// </summary>
        public string SelectingStandardFormatValidateFile = "您必须验证文件";

        /// <summary>
        /// StandardFormat Window string
        /// </summary>
        public string SelectingStandardFormatValidateSuccess = "验证完成。下一步以继续。";

        /// <summary>
        /// StandardFormat Window string
        /// </summary>
        public string SelectingStandardFormatValidateFail = "此文件非标准格式文件。";

        /// <summary>
        /// StandardFormat Window button.
        /// </summary>
        public string SelectingStandardFormatRepick = "重新选择";

        /// <summary>
        /// StandardFormat Window button.
        /// </summary>
        public string SelectingStandardFormatValidate = "验证";

        /// <summary>
        /// StandardFormat Window button.
        /// </summary>
        public string SelectingStandardFormatMustSelectFile = "您必须选择文件。";

        #endregion

    }
}
