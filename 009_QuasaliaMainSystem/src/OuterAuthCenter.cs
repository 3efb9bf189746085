/*
 * Maps an external login source name to a function that turns the incoming HTTP request into a
 * local user, with a separate map for sources that yield several users. The static constructor
 * registers three built-in sources: a code verified through the QUASALIA united auth client and
 * mapped via OuterAuthUser rows, a remote-assistance code loaded as a RemoteAssistance record, and
 * a user selection guarded by a one-use token. Callers look a source up with GetAuth or
 * TryGetUsers and invoke it; the handlers throw an exception with a message when the request
 * cannot be turned into a user.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Web;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Quasalia.MainSystem.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Quasalia.MainSystem.QUASALIAClients;
namespace Quasalia.MainSystem
{
public static class OuterAuthCenter
{
    /// <summary>
    /// One-use tokens mapped to their creation time; VerifySelectUserToken removes a token whether
    /// or not it has expired, so each can be checked only once.
    /// </summary>
    private static  ConcurrentDictionary<string, DateTime> mSelectUserTokens = new ConcurrentDictionary<string, DateTime>();
    /// <summary>
    /// Filled by Register; SourceNames exposes its keys, so only single-user sources are listed
    /// there.
    /// </summary>
    private static Dictionary<string, Func<HttpRequest,WpfUser>> mDic = new Dictionary<string, Func<HttpRequest, WpfUser>>();
    private static Dictionary<string, Func<HttpRequest, WpfUser[]>> mMultiUserDic = new Dictionary<string, Func<HttpRequest, WpfUser[]>>();
    public static IEnumerable<string> SourceNames
    {
        get
        {
            return mDic.Keys;
        }
    }
    /// <summary>
    /// A fresh GUID string is stamped with the current time; TryAdd fails only if that string is
    /// already held, which raises an exception.
    /// </summary>
    public static string GenerateSelectUserToken()
    {
        var token = Guid.NewGuid().ToString();
        if (!mSelectUserTokens.TryAdd(token, DateTime.Now))
        {
            throw new Exception("重复产生选择用户标记");
        }
        return token;
    }

    /// <summary>
    /// Passes only when the token exists and was made within the last 30 seconds: one made 20
    /// seconds ago passes, one made 31 seconds ago fails. A missing token and an expired one raise
    /// the same message.
    /// </summary>
    public  static void VerifySelectUserToken(string token)
    {
        DateTime time;
        if (mSelectUserTokens.TryRemove(token, out time))
        {
            if (time < DateTime.Now.AddSeconds(-30))
            {
                throw new Exception("操作已过期");
            }
        }
        else
        {
            throw new Exception("操作已过期");
        }
    }

    /// <summary>
    /// Adds the built-in sources before the class is first used; registering one of these names
    /// again elsewhere makes Dictionary.Add throw.
    /// </summary>
    static OuterAuthCenter()
    {
        Register("QUASALIA", QUASALIAAuth);
        Register("RemoteAssistance", RemoteAssistanceAuth);
        Register("SelectUser", SelectUser);
    }

    /// <summary>
    /// The token is checked before anything else, so a bad token fails before any lookup; a
    /// Selected value that is not a number makes long.Parse throw.
    /// </summary>
    private static WpfUser SelectUser(HttpRequest request)
    {
        var token = request.QueryString["token"];
        VerifySelectUserToken(token);
        var selected = long.Parse(request.QueryString["Selected"]);
        var ubl = BIFactory.Create<IUserBL>();
        var user = ubl.GetByID(selected);
        return user;
    }

    /// <summary>
    /// The Code parameter is the key of a RemoteAssistance record, loaded inside its own
    /// transaction. Login is refused if the record is missing, its ExpiredTime is at or before
    /// BLContext.Now, or its user is missing or stopped.
    /// </summary>
    private static WpfUser RemoteAssistanceAuth(HttpRequest request)
    {
        var code = request.QueryString["Code"];
        var pair=new PropertyHash(1);
        pair.Add("ID",code);
        var dmoI = new DmoIdentity(typeof(BO.RemoteAssistance), pair);
        BO.RemoteAssistance ra;
        using (TransactionContext ctx = new TransactionContext())
        {
            ra = (BO.RemoteAssistance)ctx.Session.Load(dmoI);
        }
        if (ra == null)
        {
            throw new Exception("远程协助代码无效");
        }
        if (ra.ExpiredTime <= BLContext.Now)
        {
            throw new Exception("远程协助代码已过期");
        }
        var ubl = BIFactory.Create<IUserBL>();
        var user = ubl.GetByID(ra.User_ID);
        if (user == null)
        {
            throw new Exception("用户已不存在");
        }
        if (user.Stopped)
        {
            throw new Exception("用户已停用");
        }
        return user;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate source name, so each name can be registered only once.
    /// </summary>
    public static void Register(string source, Func<HttpRequest, WpfUser> auth)
    {
        mDic.Add(source, auth);
    }

    public static void RegisterMultiUser(string source, Func<HttpRequest, WpfUser[]> auth)
    {
        mMultiUserDic.Add(source, auth);
    }


  

    /// <summary>
    /// An unknown name raises an exception naming it instead of returning null.
    /// </summary>
    public  static Func<HttpRequest, WpfUser> GetAuth(string name)
    {
        Func<HttpRequest, WpfUser> result;
        if (mDic.TryGetValue(name, out result))
        {
            return result;
        }
        throw new Exception(string.Format("未在系统发现名称为{0}的验证方法", name));
    }

    /// <summary>
    /// Returns false with users left null when no multi-user handler exists for the source;
    /// otherwise runs the handler and returns true, whatever it yields.
    /// </summary>
    public static bool TryGetUsers(string source, HttpRequest request, out WpfUser[] users)
    {
        users = null;
        Func<HttpRequest, WpfUser[]> func;
        if (!mMultiUserDic.TryGetValue(source, out func))
        {
            return false;
        }
        users = func(request);
        return true;
    }

    /// <summary>
    /// Both code and username must be in the query string. The code is checked by
    /// UnitedAuthClient.Verify; then an OuterAuthUser row with Source QUASALIA and this foreign
    /// username supplies the local username, which must resolve to an existing user.
    /// </summary>
    private  static WpfUser QUASALIAAuth(HttpRequest request)
    {
        var code = request.QueryString["code"];
        var username = request.QueryString["username"];
        if (string.IsNullOrEmpty(code))
        {
            throw new Exception("Url缺少'code'参数");
        }
        if (string.IsNullOrEmpty(username))
        {
            throw new Exception("Url缺少'username'参数");
        }
        var c = new UnitedAuthClient();
        c.Verify(username, code);
        var q = new DQueryDom(new JoinAlias(typeof(OuterAuthUser)));
        q.Where.Conditions.Add(DQCondition.EQ("Source", "QUASALIA"));
        q.Where.Conditions.Add(DQCondition.EQ("ForeignUsername", username));
        // Top(1) keeps the scalar query to one row if the mapping has duplicates.
        q.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
        q.Columns.Add(DQSelectColumn.Field("LocalUsername"));
        var localUsername = q.EExecuteScalar<string>();
        if (string.IsNullOrEmpty(localUsername))
        {
            throw new Exception(string.Format("外部系统的用户{0}未被允许在本系统登录", username));
        }
        var ubl = BIFactory.Create<IUserBL>();
        var user = ubl.Get(localUsername);
        if (user == null)
        {
            throw new Exception(string.Format("用户{0}在系统中并不存在", localUsername));
        }
        return user;
    }

}
}
