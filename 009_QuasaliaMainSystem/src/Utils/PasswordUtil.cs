/*
 * Enforces password rules for login and for password change. Failed logins are counted per
 * username in memory; when the count reaches MaxLoginErrorCount the user is locked for
 * LoginErrorLockMinutes, and TestUserIsLocked rejects the user until then. These lockout calls do
 * nothing unless both settings are positive. Password content is checked against a minimum length
 * and per-class character counts, with an optional configured prompt replacing the specific
 * message; on change the password must also differ from recent history, and on login the
 * initial-password count, password age and multiple-login setting are checked. The counters are
 * static, so they are per process and start empty on restart.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
namespace Quasalia.MainSystem.Utils
{
public static class PasswordUtil
{

    /// <summary>
    /// Failed attempts per username; an entry is removed when a lock is set or ClearPasswordError
    /// runs.
    /// </summary>
    static ConcurrentDictionary<string, int> mPasswordErrorCount = new ConcurrentDictionary<string, int>();
    /// <summary>
    /// Lock expiry time per username; an expired entry is removed by the next TestUserIsLocked call
    /// for that name.
    /// </summary>
    static ConcurrentDictionary<string, DateTime> mLockerUser = new ConcurrentDictionary<string, DateTime>();

    /// <summary>
    /// Throws with the remaining minutes rounded up, so 2.1 minutes left reports 3. Once the lock
    /// has passed, the entry is dropped and the call returns normally.
    /// </summary>
    internal static void TestUserIsLocked(string username,MainSystemConfig config)
    {
        if (config.MaxLoginErrorCount <= 0 || config.LoginErrorLockMinutes <= 0)
        {
            return;
        }
        DateTime lockUntil;
        if (mLockerUser.TryGetValue(username, out lockUntil))
        {
            if (lockUntil > BLContext.Now)
            {
                throw new Exception(string.Format("当前登录用户被锁定，请{0}分钟后再试", (int)Math.Ceiling((lockUntil - BLContext.Now).TotalMinutes)));
            }
            mLockerUser.TryRemove(username, out lockUntil);
        }
    }

    /// <summary>
    /// Forgets the failure count for the name when lockout is enabled; a missing entry is ignored.
    /// </summary>
    internal static void ClearPasswordError(string name, MainSystemConfig config)
    {
        if (config.MaxLoginErrorCount <= 0 || config.LoginErrorLockMinutes <= 0)
        {
            return;
        }
        int count;
        mPasswordErrorCount.TryRemove(name, out count);
    }

    /// <summary>
    /// Adds one to the count, starting from 0 when absent. Reaching exactly MaxLoginErrorCount
    /// locks the user and resets the count: with a maximum of 3, the third failure sets the lock to
    /// now plus LoginErrorLockMinutes, and the next failure counts from 1.
    /// </summary>
    internal  static void TouchPasswordError(string username, MainSystemConfig config)
    {
        if (config.MaxLoginErrorCount <= 0 || config.LoginErrorLockMinutes <= 0)
        {
            return;
        }
        int count;
        mPasswordErrorCount.TryGetValue(username, out count);
        count++;
        if (count == config.MaxLoginErrorCount)
        {
            mLockerUser[username] = BLContext.Now.Add(new TimeSpan(0, config.LoginErrorLockMinutes.Value, 0));
            mPasswordErrorCount.TryRemove(username, out count);
        }
        else
            mPasswordErrorCount[username] = count;
    }

    /// <summary>
    /// Runs the character rules first; then, when PasswordHistoryNotRepeatCount is positive, takes
    /// that many history rows for the user, ordered by ID, and rejects the new password if it
    /// matches any of them. With a count of 3, three rows are compared.
    /// </summary>
    internal static void CheckPasswordWhenChange(WpfUser user, string password,MainSystemConfig config=null)
    {
        if (config == null)
        {
            config = new MainSystemConfig();
        }
        CheckPasswordChars(password, config);
        if (config.PasswordHistoryNotRepeatCount > 0)
        {

            var q = new DQueryDom(new JoinAlias(typeof(UserPasswordHistory)));
            q.Where.Conditions.Add(DQCondition.EQ("User_ID", user.ID));
            q.Columns.Add(DQSelectColumn.Field("Password"));
            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            q.Range = SelectRange.Top(config.PasswordHistoryNotRepeatCount.Value);
            var list = q.EExecuteList<byte[]>();
            if (list.Count>0)
            {
                // The new password is encoded with UserBL.EncodePwd and compared byte by byte with
                // each stored value.
                var encodesPassword = UserBL.EncodePwd(password);
                if (list.Any(item => item.SequenceEqual(encodesPassword)))
                {
                    throw new Exception(string.Format("你要修改的密码同最近{0}条密码中的某条重复", config.PasswordHistoryNotRepeatCount.Value));
                }
            }
        }
    }


    /// <summary>
    /// Any rule failure is rethrown as one exception carrying PasswordPolicyPrompt when that prompt
    /// is non-empty, so the user sees the policy text instead of the specific rule; otherwise the
    /// original exception propagates unchanged.
    /// </summary>
    internal static void CheckPasswordChars(string password,MainSystemConfig config=null)
    {
        if (config == null)
        {
            config = new MainSystemConfig();
        }
        try
        {
            __CheckPasswordChars(password, config);
        }
        catch
        {
            var prompt = config.PasswordPolicyPrompt.Value;
            if (!string.IsNullOrEmpty(prompt))
            {
                throw new Exception(prompt);
            }
            throw;
        }
    }

    /// <summary>
    /// Throws on the first broken rule, in this order: length, lowercase, uppercase, digits, other
    /// characters. A zero or negative minimum length skips the length check.
    /// </summary>
    private static void __CheckPasswordChars(string password, MainSystemConfig config)
    {
        if (config.PasswordMinLength > 0)
        {
            if (password.Length < config.PasswordMinLength)
            {
                throw new Exception(string.Format("密码违反了最小密码长度{0}的规则", config.PasswordMinLength));
            }
        }
        int smallCount = 0;
        int capitalCount = 0;
        int numCount = 0;
        int otherCount = 0;
        // Each character falls in exactly one class, digits tested first; anything not a digit,
        // lowercase or uppercase letter, such as '#' or a space, counts as other, so "Ab1#" gives
        // one of each.
        foreach (var ch in password)
        {
            if (Char.IsDigit(ch))
            {
                numCount++;
            }
            else if (Char.IsLower(ch))
            {
                smallCount++;
            }
            else if (Char.IsUpper(ch))
            {
                capitalCount++;
            }
            else
            {
                otherCount++;
            }
        }
        if (config.PasswordSmalLetterMinCount > smallCount)
        {
            throw new Exception(string.Format("密码违反了最少小写字母数{0}的规则", config.PasswordSmalLetterMinCount));
        }
        if (config.PasswordCaptionLetterMinCount > capitalCount)
        {
            throw new Exception(string.Format("密码违反了最少大写字母数{0}的规则", config.PasswordCaptionLetterMinCount));
        }
        if (config.PasswordNumberMinCount > numCount)
        {
            throw new Exception(string.Format("密码违反了最少数字{0}的规则", config.PasswordNumberMinCount));
        }
        if (config.PasswordOtherSymbolsMinCount > otherCount)
        {
            throw new Exception(string.Format("密码违反了其他符号数{0}的规则", config.PasswordOtherSymbolsMinCount));
        }
    }

    /// <summary>
    /// Checks the characters, then three login rules. The initial-password rule applies only when
    /// PasswordChangeUser_ID is set and equals the user's own ID.
    /// </summary>
    internal static void CheckPasswordWhenLogin(WpfUser user, string password,MainSystemConfig config = null)
    {
        if (config == null)
        {
            config = new MainSystemConfig();
        }
        CheckPasswordChars(password, config);
        //校验初始密码规则
        if (config.InitedPasswordMaxLoginCount > 0
            && user.PasswordChangeUser_ID != null && user.PasswordChangeUser_ID == user.ID)
        {
            // The +1 counts the login in progress: with a maximum of 5 and PasswordLoginCount
            // already 5, this would be the sixth login and is refused.
            if (user.PasswordLoginCount + 1 > config.InitedPasswordMaxLoginCount)
            {
                throw new Exception(string.Format("密码违反了初始密码最大登录次数{0}", config.InitedPasswordMaxLoginCount.Value));
            }
        }
        // int.MaxValue means no age limit, and a null change date skips the check. With a maximum
        // of 30 days and a change on the 1st, logins pass through the 30th and are refused from
        // the 31st.
        if (config.PasswordMaxDays != int.MaxValue)
        {
            if (user.PassswordChangeDate != null)
            {
                if (user.PassswordChangeDate.Value.AddDays(config.PasswordMaxDays.Value-1) < BLContext.Today)
                {
                    throw new Exception(string.Format("密码违反了最大使用{0}天的规则", config.PasswordMaxDays.Value));
                }
            }
        }
        // Refused when any user currently held by Global.EasyAuth has the same name, so the new
        // login is blocked and the existing one stays.
        if (config.NotAllowMultipleLogin
            && Global.EasyAuth.GetUsers().Any(item => item.Name == user.Name))
        {
            throw new Exception(string.Format("用户{0}已经登录，当前系统设置不允许同一用户多个登录", user.Name));
        }
    }

    /// <summary>
    /// Adds 1 to PasswordLoginCount in the database with a single UPDATE on the stored column; the
    /// user object passed in keeps its old value.
    /// </summary>
    internal static void TouchLoginCount(WpfUser user)
    {

        var u = new DQUpdateDom(typeof(WpfUser));
        u.Columns.Add(
            new DQUpdateColumn("PasswordLoginCount",
                               DQExpression.Add(DQExpression.Field("PasswordLoginCount"), DQExpression.ConstValue(1))));
        u.Where.Conditions.Add(DQCondition.EQ("ID", user.ID));
        u.EExecute();
    }
}
}
