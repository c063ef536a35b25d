using IxnevelToken;

namespace PrileVik
{
    /// <summary>
    /// Tower的操作结果。当不等于0时，表示出错。
    /// </summary>
    public static class TowerResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        public static int Success = TokenConstants.IXNEVEL_TOKEN_SUCCESS;

        /// <summary>
        /// 无授权码
        /// </summary>
        public static int No_License=TokenConstants.IXNEVEL_TOKEN_NO_LICENSE;

        /// <summary>
        /// 过期
        /// </summary>
        public static int Expired = TokenConstants.IXNEVEL_TOKEN_EXPIRED;

        /// <summary>
        /// 授权码无效
        /// </summary>
        public static int Invalid_License = TokenConstants.IXNEVEL_TOKEN_INVALID_LICENSE;


        /// <summary>
        /// 授权码已被使用
        /// </summary>
        public static int License_Used = TokenConstants.IXNEVEL_TOKEN_LICENSE_USED;

        /// <summary>
        /// 授权码已满
        /// </summary>
        public static int License_Full = TokenConstants.IXNEVEL_TOKEN_LICENSE_FULL;

        /// <summary>
        /// 碟片已满
        /// </summary>
        public static int App_Full = TokenConstants.IXNEVEL_TOKEN_APP_FULL;

        /// <summary>
        /// 未找到Tower，或用户已手动拔除
        /// </summary>
        public static int NotFound = TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;
    }
}
