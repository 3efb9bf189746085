/*
 * Serves resources embedded in assemblies through an HTTP handler, addressing each by two small
 * numbers instead of its name. GetUrl registers an assembly on first use, building a sorted table
 * of its declared web resources, and returns a URL carrying the assembly's position in the shared
 * list and the resource's position in that table. ProcessRequest reads those two numbers back,
 * looks the entry up and streams it with long-lived public caching. Because the numbers are
 * positions in process-wide lists, a URL resolves only after GetUrl has registered that assembly
 * in the same process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Forks.Utils;
using Forks.Utils.IO;

namespace FendaVan.WebControls2
{
  public sealed class TSWebResource : IHttpHandler
  {
    /// <summary>
    /// Taken once when the type initializes and sent as Last-Modified on every served resource.
    /// </summary>
    private static readonly DateTime mLastModified = DateTime.Now;
    private static readonly List<WebResourceCollection> mAsmResources = new List<WebResourceCollection>();
    public bool IsReusable
    {
      get { return true; }
    }

    private static int GetParam(HttpContext context, string name)
    {
      return int.Parse(context.Request.QueryString[name]);
    }

    public void ProcessRequest(HttpContext context)
    {
      var response = context.Response;
      if (string.IsNullOrEmpty(context.Request.QueryString["asm"]) || string.IsNullOrEmpty(context.Request.QueryString["id"]))
      {
        response.StatusCode = 404;
        response.StatusDescription = "not found";
        return;
      }

      var res = GetResNameById(GetParam(context, "asm"), GetParam(context, "id"));

      if (res.Asm == null)
      {
        response.StatusCode = 404;
        response.StatusDescription = "not found";
        return;
      }

      // Any request carrying If-Modified-Since gets 304, whatever date the header holds.
      if (context.Request.Headers["If-Modified-Since"] != null)
      {
        response.StatusCode = 304;
        response.StatusDescription = "Not Modified";
        return;
      }

      response.ContentType = res.ContentType;
      response.Cache.SetCacheability(HttpCacheability.Public);
      response.Cache.SetExpires(new DateTime(2075, 4, 4));
      response.Cache.SetLastModified(mLastModified);
      if (res.ContentType == "application/octet-stream")
      {
        response.AddHeader("Content-Disposition",
          "attachment; filename=\"" + HttpUtility.UrlEncode(res.ResName) + "\"");
      }
      FileUtil.CopyStream(ResourcesUtil.GetResourceStream(res.ResName, res.Asm, true), response.OutputStream);
    }

    /// <summary>
    /// Any lookup failure, such as an index out of range in either list, yields the default struct,
    /// whose null Asm makes the caller answer 404.
    /// </summary>
    private static WebResource GetResNameById(int asmid, int resid)
    {
      try
      {
        return mAsmResources[asmid][resid];
      }
      catch
      {
        return default(WebResource);
      }
    }

    struct WebResource
    {
      public readonly Assembly Asm;
      public readonly string ResName;
      public readonly string ContentType;
      public WebResource(Assembly asm, string resName, string contentType)
      {
        this.Asm = asm;
        this.ResName = resName;
        this.ContentType = contentType;
      }
    };

    sealed class WebResourceCollection
    {
      private readonly WebResource[] mResources;
      private readonly string[] mResNames;
      public readonly Assembly Asm;

      public WebResourceCollection(Assembly asm)
      {
        this.Asm = asm;
        var src = asm.EGetAttributes<WebResourceAttribute>();
        this.mResources = src.Select(x => new WebResource(asm, x.WebResource, x.ContentType))
          .ToArray();
        // Sorting by ordinal name lets Index binary-search mResNames, which is copied after
        // sorting so both arrays share the same order.
        Array.Sort(mResources, (x, y) => StringComparer.Ordinal.Compare(x.ResName, y.ResName));
        this.mResNames = this.mResources.Select(x => x.ResName).ToArray();
      }

      public WebResource this[int idx]
      {
        get { return mResources[idx]; }
      }

      public int Index(string resName)
      {
        // Returns the resource's position, or a negative number when the name is absent.
        return Array.BinarySearch(mResNames, resName, StringComparer.Ordinal);
      }
    }

    private static string mUrlPrefix;
    private static string UrlPrefix
    {
      get
      {
        if (string.IsNullOrEmpty(mUrlPrefix))
        {
          // Built once with the tick count at first use, so every URL in the process shares the
          // same t value.
          mUrlPrefix = AspUtil.ToGlobal("~/TSWebResource.aspx?t=" + DateTime.Now.Ticks + "&id=");
        }
        return mUrlPrefix;
      }
    }
    public static string GetUrl(string resName, Assembly asm)
    {
      int asmIdx;
      WebResourceCollection asmResources;
      int resIdx;

      lock (mAsmResources)
      {
        asmIdx = mAsmResources.FindIndex(x => x.Asm == asm);
        if (asmIdx < 0)
        {
          asmResources = new WebResourceCollection(asm);
          mAsmResources.Add(asmResources);
          asmIdx = mAsmResources.Count - 1;
        }
        else
        {
          asmResources = mAsmResources[asmIdx];
        }

        resIdx = asmResources.Index(resName);

        PCheck.Assert(resIdx >= 0, "resName: {0} not found in assembly: {1}", resName, asm.FullName);

        // E.g. resource 3 of the first registered assembly gives the prefix, then
        // "3&asm=0&resName=" plus the name; ProcessRequest does not read resName.
        string url = UrlPrefix + resIdx + "&asm=" + asmIdx;
        url += "&resName=" + resName;

        return url;
      }
    }
  }
}
