/*
 * Defines the members AbstractChecker provides as an IEssayChecker: a results event, a bool array
 * of per-check outcomes that only the class itself can assign, display names, empty Initialize and
 * GenerateReport bodies, and an ordering index.
 */
#define InsideTest
#define UnitTest

using System;
using zalsaRen.Core;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Checkers.AbstractChecker
{
    /// <summary>
    /// Handles TaskResultsEvent, raised with the checker's results.
    /// </summary>
    public delegate void TaskResultsEventHandler(object sender, EventArgs e);

    public partial class AbstractChecker : IEssayChecker
    {
        /// <summary>
        /// The handler receives a plain EventArgs, so outcomes must be read from the sender's
        /// results array.
        /// </summary>
        public event TaskResultsEventHandler TaskResultsEvent;

        //以下变量为基类约定接口中的抽象变量，必须实现。
        //用于记录检查结果，每一项具体的检查均由一个bool表示
        public bool[] results { get; private set; }

        //检查器的中文名/英文名，仅用于标识检查器的区分，请勿在任何逻辑判断中使用这两个属性
        public string checkerName { get; set; }
        public string enCheckerName { get; set; }

        //检查的过程，同样还是在Initialize() 方法中完成
        public void Initialize() { }

        //输出报告的过程，这个大家可以先看一下结果form是怎么实现的，regular checker已经实现了一个基本的结果输出方法
        public void GenerateReport()
        {
        }

        //这两个变量用于确定检查器间的顺序，数字越低检查器优先得到执行
        public int OrderIndex { get; set; }
        /// <summary>
        /// Returns the property's current value, so assigning OrderIndex directly changes this
        /// checker's place in the order.
        /// </summary>
        public int GetOrderIndex() { return OrderIndex; }

    }
}
