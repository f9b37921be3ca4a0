namespace zalsaRen.Interop
{
    /// <summary>
    /// 是段落居中的状态
    /// </summary>
    public enum ParagraphCenterStatus
    {
        /// <summary>
        /// 理想的
        /// </summary>
        WellCentered,
        /// <summary>
        /// 没有
        /// </summary>
        NotCentered,
        /// <summary>
        /// 空白段落
        /// </summary>
        Blank,
        /// <summary>
        /// 有多行
        /// </summary>
        MoreThanOneLine,

        /// <summary>
        /// 错误的对齐
        /// </summary>
        InvalidAlignment,
    }

    /// <summary>
    /// 单位转换
    /// </summary>
    public static class UnitConversion
    {
        /// <summary>
        /// 相对距离（字母到数字的距离和数字到字母的距离比值）
        /// </summary>
        public const double RelativeDistanceBetweenCharacterAndNumber = PointInMilimeter;
        /// <summary>
        /// 磅到毫米的转换
        /// </summary>
        public const double PointInMilimeter = InchToMilimeter  /InchToPoint;


        /// <summary>
        /// 行距到毫米
        /// </summary>
        public const double SpacingToMilimeter = 0.0;

        /// <summary>
        /// 英寸到毫米（1英寸 = 2.54厘米 = 25.4毫米）
        /// </summary>
        public const double InchToMilimeter = 25.4;

        /// <summary>
        /// 1英寸 = 72磅
        /// </summary>
        public const double InchToPoint = 72.0;
        /// <summary>
        /// 缇到毫米转换
        /// </summary>
        public const double TwillpToMilimeter = 1.0 /InchToPoint/20.0  * InchToMilimeter;

    }

}
