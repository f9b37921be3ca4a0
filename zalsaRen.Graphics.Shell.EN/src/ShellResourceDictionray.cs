using System.Collections.Generic;

namespace zalsaRen.Graphics.Globalization
{
    /// <summary>
    /// English Resource Dictionary
    /// </summary>
    public class ShellResourceDictionray
    {
        /// <summary>
        /// Loading Components
        /// 正在加载组件...
        /// </summary>
        public string LoadingComponents = "Loading Components";
        /// <summary>
        /// Setting
        /// 设置
        /// </summary>
        public string Setting = "Setting";
        /// <summary>
        /// Language
        /// 语言
        /// </summary>
        public string Language = "Language";
        /// <summary>
        /// Current Language
        /// 当前语言
        /// </summary>
        public string CurrentLanguage = "English";
        /// <summary>
        /// Language ID
        /// 语言ID
        /// </summary>
        public string LanguageID = "en";
        /// <summary>
        /// Appearance
        /// 观感
        /// </summary>
        public string Appearance = "Appearance";
        /// <summary>
        /// Flip Theme
        /// 切换主题
        /// </summary>
        public string FlipTheme = "Flip Theme";
        /// <summary>
        /// Change Flavor
        /// 切换配色
        /// </summary>
        public string ChangeFlavor = "Change Flavor";
        /// <summary>
        /// Language setting will take effect next time you start zalsaRen.	
        /// </summary>
        public string LangTakeAffectNextTime = "Language setting will take effect next time you start zalsaRen.";
        /// <summary>
        /// Start Up...
        /// 开始启动
        /// </summary>
        public string StartUp = "Starting...";
        /// <summary>
        /// Loading UI Resources...
        /// 正在加载UI资源…
        /// </summary>
        public string LoadingUI = "Loaidng UI resources...";
        /// <summary>
        /// Launching GUI...
        /// 正在加载用户界面…
        /// </summary>
        public string LaunchingUI = "Launching UI...";
        /// <summary>
        /// Next Step 
        /// 下一步
        /// </summary>
        public string NextStep = "Next";
        /// <summary>
        /// Cancel
        /// 取消
        /// </summary>
        public string Cancel = "Cancel";
        /// <summary>
        /// PreViousStep 
        ///  上一步
        /// </summary>
        public string PreviousStep = "Previous";
        /// <summary>
        /// Restart
        ///  重新来过
        /// </summary>
        public string Restart = "Restart";
        /// <summary>
        /// Start Checking!
        /// 开始检查!
        /// </summary>
        public string StartChecking = "Check!";
        /// <summary>
        /// Please Wait
        /// 请稍等
        /// </summary>
        public string PleaseWait = "Please wait";
        /// <summary>
        /// Visit Site
        /// 访问官方站点
        /// </summary>
        public string VisitSite = "Visit Site";

        /// <summary>
        /// Banner Summary
        /// 彩条标题
        /// </summary>
        public string BannerSummary = "cyreFen Document Format Checking Service";

        /// <summary>
        /// Banner Detail
        /// 彩条描述
        /// </summary>
        public string BannerDetail = "By going through OpenXMl nodes in the documents, zalsaRen finds and reports shown or hidden formatting errors.";

        /// <summary>
        /// Overview Accent Guide
        /// Overview页左侧强调词汇
        /// </summary>
        public string OverviewAccentGuide = "Welcome...";

        /// <summary>
        ///  Overview Summary 1
        ///  Overview页【功能1】-1摘要
        /// </summary>
        public string OverviewSummary1 = "1.Drag your files";

        /// <summary>
        /// Overview Detail 1
        /// Overview页【功能1】-2描述
        /// </summary>
        public string OverviewDetail1 = "Drag your files here to start checking。Your file can be composed of the following but not up to the following word processors：OpenXml capable Microsoft Office 2013,2010,2007 or 2003(If you have converted your Word 2003 documents, zalsaRen may report wrong errors. To correct this, copy and paste your document directly into the OpenXml capable processors and save as an OpenXml document.); OpenOffice OpenXml，WPS Office OpenXml。During checks, please do not modify contents of the document as synchronization will not be performed.";

        /// <summary>
        /// Overview Summary 2
        /// Overview页【功能2】-1摘要
        /// </summary>
        public string OverviewSummary2 = "2.Select Checkers";

        /// <summary>
        /// Overview Detail 2
        ///  Overview页【功能2】-2描述
        /// </summary>
        public string OverviewDetail2 = "You will be selecting document checkers。zalsaRen allows you to customize which part of the document needs to be checked. Select vairous checkers to cover the entire document.zalsaRen supports 3rd party checkers. Check time is based on your checker selection.";

        /// <summary>
        /// Overview Summary 3
        ///  Overview页【功能3】-1摘要
        /// </summary>
        public string OverviewSummary3 = "3.View report";

        /// <summary>
        /// OverviewDetail 3
        /// Overview页【功能3】-2描述
        /// </summary>
        public string OverviewDetail3 = "At last，zalsaRen will presents you the results. You can apply or reject them based on actual situations.";


        /// <summary>
        /// Drag Accent Guide
        /// Drag页左侧强调词汇 
        /// </summary>
        public string DragAccentGuide = "Start Dragging...";

        /// <summary>
        ///  Drag Loose
        /// 释放某鼠标键
        /// </summary>
        public string DragLoose = "...Button Up!";

        /// <summary>
        /// Format Error Or InQueue Summary
        /// 鼠标拖动添加页错误状态【【不支持的格式，或已存在目标列表内】 -1 摘要
        /// </summary>
        public string FormatErrorOrInQueueSummary = "Current file: wrong format or already in queue";

        /// <summary>
        /// Format Error Or InQueue Detail
        /// 鼠标拖动页错误状态【不支持的格式，或已存在目标列表内】-2详情描述
        /// </summary>
        public string FormatErrorOrInQueueDetail = "You have added a filenot in .docx format or the file is already in the waiting queue.";


        /// <summary>
        /// Drag Summary 2
        /// 鼠标拖动页已成功添加列表
        /// </summary>
        public string DragSummary2 = "Succeeded in adding:";

        /// <summary>
        /// Drag Detail 1
        /// 鼠标拖动页指引 -1详细描述
        /// </summary>
        public string DragDetail1 = "Continue dragging，or press Next";

        /// <summary>
        /// Drag Summary 1
        /// 鼠标拖动页总计指引 -2摘要
        /// </summary>
        public string DragSummary1 = "Succeeded in adding a total of {0} documents";

        /// <summary>
        /// Drag Summary 3
        /// 鼠标拖动页已添加错误列表
        /// </summary>
        public string DragSummary3 = "Failed in adding:：";

        /// <summary>
        /// Select Checker Accent Guide
        /// 选择Checker页左侧醒目的词组 1
        /// select Checker text
        /// </summary>
        public string SelectingCheckerAccentGuide = "Select your Checkers...";

        /// <summary>
        /// Select Checker Summary 1
        /// 选择Checker页右侧说明摘要 1
        /// </summary>
        public string SelectingCheckerSummary1 = "Select checkers that target at parts you care about.";

        /// <summary>
        /// Select Checker Detail 1
        /// 选择Checker页右侧说明详细部分摘要 1
        /// </summary>
        public string SelectingCheckerDetail1 = "Different Checkers need different times. Choose only the parts you are interested in.";

        /// <summary>
        /// select Checker Summary 2
        /// 选择Checker页右侧说明摘要 2
        /// </summary>
        public string SelectingCheckerSummary2 = "The accuracy of the Checkers are affected by file format";

        /// <summary>
        /// select Checker Deatail 2
        /// 选择Checker页右侧说明详细部分 2
        /// </summary>
        public string SelectingCheckerDetail2 = "Usually，converted OpenXml results in more problems.";


        /// <summary>
        /// Selecting Standard Format Accent Guide
        /// 选择标准格式页左侧醒目词提示 
        /// </summary>
        public string SelectingStandardFormatAccentGuide = "Select your standard format";

        /// <summary>
        /// Selecting StandardFormat Summary 1
        /// 选择标准格式页右侧说明摘要1   
        /// </summary>
        public string SelectingStandardFormatSummary1 = "Choose a standard format file, then validate it.";

        /// <summary>
        /// Selecting StandardFormat Detail 1
        /// 选择标准格式页右侧说明详细部分摘要1
        /// </summary>
        public string SelectingStandardFormatDetail1 = "Valid zalsaRen Standard Format file contains customized OpenXml labels whose namespace is http://cyreFen.com/zalsaRen";

        /// <summary>
        /// Selecting Standard Format 正在使用格式
        /// </summary>
        public string SelectingStandardFormatStandardFormatInUse = "Currently in use";

        /// <summary>
        /// Selecting Standard Format Validate File Text
        /// //“请验证文件”文字
        /// </summary>
        public string SelectingStandardFormatValidateFile = "Please validate file.";


        /// <summary>
        /// Selecting Standard Format Validate Success Text
        /// //“验证成功”文字 
        /// </summary>
        public string SelectingStandardFormatValidateSuccess = "Validation Succeeded. Press Next to continue.。";

        /// <summary>
        /// Selecting Standard Format Validate Fail Text
        /// // “验证失败”文字
        /// </summary>
        public string SelectingStandardFormatValidateFail = "This is not a valid Standard Format file. Please repick file.";

        /// <summary>
        /// Selecting Standard Format ReSelect Button Text
        /// //“重新选择”按钮文字 
        /// Repick File
        /// </summary>
        public string SelectingStandardFormatRepick = "Repick";

        /// <summary>
        /// Selecting Standard Format Validate Button Text
        ///  // “验证文件”按钮文字
        /// </summary>
        public string SelectingStandardFormatValidate = "Validate";

        /// <summary>
        /// Selecting Standard Format must select a file text
        /// //“必须选择一个文件”文字 
        /// </summary>
        public string SelectingStandardFormatMustSelectFile = "You must select a file.";
    }
}
