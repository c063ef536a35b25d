/*
 * Keeps a snapshot of a token's state in a set of properties and refreshes it through InitApp.
 * InitApp runs on every insert or remove notification from the underlying Tower and after a
 * successful WritePassword. It clears all properties, stops the timer, calls Passive and fills the
 * properties from the result code. On success without the permanent flag, it starts a timer whose
 * handler calls W(5) every 300000 ms (5 × 60000), so the interval and the amount passed both equal
 * five minutes. The properties stay false until InitApp first runs.
 */
using System;
using IxnevelToken;
using System.Timers;

namespace PrileVik
{
    /// <summary>
    /// 封装Tower类。使用它，你将无需再调用JytToken.dll中的相关方法
    /// </summary>
    public class TowerWrapper
    {
        IxnevelLeague.Tower _tower = null;
        Timer _timer = null;
        byte _appId = 0;

        /// <summary>
        /// 实例化TowerWrapper
        /// </summary>
        /// <param name="appId">Tower的AppID</param>
        public TowerWrapper(byte appId)
        {
            _appId = appId;
            _tower = new IxnevelLeague.Tower();
            // InitApp runs before the public event is raised, so subscribers read properties that
            // already reflect the new token state.
            _tower.TokenInserted += () =>
            {
                InitApp();
                if (TokenInserted != null && TokenInserted.GetInvocationList() != null)
                    TokenInserted();
            };
            _tower.TokenRemoved += () =>
            {
                InitApp();
                if (TokenRemoved != null && TokenRemoved.GetInvocationList() != null)
                    TokenRemoved();
            };

            //每5分钟校验一次
            _timer = new Timer(5 * 60000);
            _timer.Elapsed += _timer_Elapsed;
        }

        /// <summary>
        /// 当检出Tower中有Token时发生
        /// </summary>
        public event Action TokenInserted;

        /// <summary>
        /// 当拔除Tower时发生
        /// </summary>
        public event Action TokenRemoved;

        /// <summary>
        /// 当执行InitApp操作时发生
        /// </summary>
        public event Action<int> InitAppCompleted;

        /// <summary>
        /// 是否有Token
        /// </summary>
        public bool HasToken
        {
            get;set;
        }

        /// <summary>
        /// 是否已被永久授权
        /// </summary>
        public bool IsPermanent{get;set;}

        /// <summary>
        /// 是否找到有访问权限的Token
        /// </summary>
        public bool NoLicense { get; set; }

        /// <summary>
        /// 是否已过期
        /// </summary>
        public bool Expired { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string IxnevelSn { get; set; }

        /// <summary>
        /// 初始化应用
        /// </summary>
        /// <returns>操作是否成功</returns>
        public bool InitApp()
        {
            HasToken = false;
            IsPermanent = false;
            NoLicense = false;
            Expired = false;
            IxnevelSn = null;
            // Resetting everything first means a removed or no longer valid token leaves no stale
            // flags and no running timer from the previous check.
            if (_timer.Enabled)
                _timer.Stop();

            bool hasAccess = false;
            bool hasToken = false;
            // Passive fills the ref flag, and on success it becomes IsPermanent; despite its name,
            // this local is not the presence flag.
            int result = _tower.Passive(_appId, ref hasToken);
            if (result != TokenConstants.IXNEVEL_TOKEN_SUCCESS)
            {
                // Only NO_LICENSE and EXPIRED still count as a token being present; any other
                // failure, such as NOT_FOUND, leaves HasToken false, and no serial is read.
                if (result == TokenConstants.IXNEVEL_TOKEN_NO_LICENSE)
                {
                    HasToken = true;
                    NoLicense = true;
                }
                else if (result == TokenConstants.IXNEVEL_TOKEN_EXPIRED)
                {
                    HasToken = true;
                    Expired = true;
                }
            }
            else
            {
                HasToken = true;
                hasAccess = true;
                IsPermanent = hasToken;
            }

            if (HasToken)
            {
                string sn = string.Empty;
                _tower.R(ref sn);
                IxnevelSn = sn;
            }

            // Permanent tokens are never timed, and failed checks never start the timer.
            if (hasAccess && !IsPermanent && !Expired)
                _timer.Start();

            // Fires with the raw result code, failures included, after all properties have been
            // set.
            InitAppCompleted?.Invoke(result);
            return hasAccess;
        }

        /// <summary>
        /// 获取Tower中的可用分钟数
        /// </summary>
        /// <returns>可用分钟数</returns>
        public int GetReminingMins()
        {
            int mins = 0;
            // Any non-success result returns 0, the same value as a token with no minutes left.
            if (_tower.Q(ref mins) != TokenConstants.IXNEVEL_TOKEN_SUCCESS)
                return 0;

            return mins;
        }

        /// <summary>
        /// 消耗分钟数
        /// </summary>
        /// <param name="mins">消耗分钟数</param>
        public void ConsumeTime(int mins)
        {
            _tower.W(mins);
        }

        /// <summary>
        /// 写入授权码
        /// </summary>
        /// <param name="password">授权码</param>
        /// <returns>错误代码，等于零则表示成功</returns>
        public int WritePassword(string password)
        {
            // On success, InitApp re-reads the token, so the properties reflect the new code and
            // the timer may start.
            int result = _tower.E(password);
            if (result == TokenConstants.IXNEVEL_TOKEN_SUCCESS)
                InitApp();
            return result;
        }

        /// <summary>
        /// 获取代理商代码
        /// </summary>
        /// <returns>代理商代码，等于-1为获取失败</returns>
        public int GetAgent()
        {
            int result = 0;
            // Any non-success result returns -1.
            if (_tower.A(ref result) == TokenConstants.IXNEVEL_TOKEN_SUCCESS)
                return result;
            return -1;
        }

        #region 私有方法

        /// <summary>
        /// Runs on a thread-pool thread, since no SynchronizingObject is set on the timer.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            int result = _tower.W(5);
            if (result != TokenConstants.IXNEVEL_TOKEN_SUCCESS)
            {
                // Only EXPIRED stops the timer; other failures leave it running, so the next tick
                // calls W(5) again.
                if (result == TokenConstants.IXNEVEL_TOKEN_EXPIRED)
                {
                    Expired = true;
                    _timer.Stop();
                }
            }
        }
        #endregion
    }
}
