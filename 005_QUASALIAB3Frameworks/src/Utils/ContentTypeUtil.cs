namespace QUASALIA.B3Frameworks.Utils
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

/// <summary>
/// Static class to lookup content type based on file extension.
/// http://kb.acronis.com/content/4658#HTTP_Content_Types
/// http://www.iana.org/assignments/media-types/index.html
/// http://dev.w3.org/html5/spec-author-view/video.html#video
/// http://dev.w3.org/html5/spec-author-view/video.html#audio
/// </summary>
/// <remarks>
/// 内容类型列表
/// 以下列出在text/html之文件之中可以增加各种相关内容的类别。application/octet-stream相当于未知的文件形态。
/// 分类  	扩展名 	文档类型 (Content Type)
/// 超文本标记语言文本 	.html .html text/html
/// 普通文本 	.txt 	text/plain
/// RTF文本 	.rtf 	application/rtf
/// GIF图形 	.gif 	image/gif
/// JPEG图形 	.jpeg 	image/jpeg
/// au声音文件 	.au 	audio/basic
/// MIDI音乐文件 	mid .midi 	audio/midi .audio/x-midi
/// RealAudio音乐文件 	.ra .ram 	audio/x-pn-realaudio
/// MPEG文件 	.mpg .mpeg 	video/mpeg
/// AVI文件 	.avi 	video/x-msvideo
/// GZIP文件 	.gz 	application/x-gzip
/// TAR文件 	.tar 	application/x-tar
/// 任意的二进制数据 	    application/octet-stream
///
/// 其他格式
/// .ps 	application/postscript 
/// .ez 	application/andrew-inset 
/// .sh 	application/x-sh 
/// .json 	application/json 
/// .xml 	application/xml 
/// .pdf 	application/pdf 
/// .kar 	audio/midi 
/// .ogg 	application/ogg 
/// .mp4, .m4v 	video/mp4 
/// .webm 	video/webm 
/// </remarks>
public static class  ContentTypeUtil
{
	static Dictionary<string,string> mDic;

	private static void AddContentType(string contentType, string extensions)
	{
		// Extensions are separated by spaces and empty entries are dropped. Adding the same
		// extension twice throws in the static constructor, which makes the whole type unusable.
		var extensionArr = extensions.Split(new[]{' '},StringSplitOptions.RemoveEmptyEntries);

		foreach (var extension in extensionArr)
		{
			mDic.Add(extension, contentType);
		}
	}
		
		
	static ContentTypeUtil()
	{
		mDic = new Dictionary<string, string>();
		AddContentType("audio/mpeg", "m2a m3a m4a mp2 mp2a mp3 mpega mpga");
		AddContentType("audio/mpegurl", "m3u");
		AddContentType("image/jpeg", "jpe jpeg jpg");
		AddContentType("image/bmp", "bmp");
		AddContentType("image/gif", "gif");
		AddContentType("image/png", "png");
		AddContentType("image/svg+xml", "svg svgz");
		AddContentType("image/tiff", "tif tiff");
		AddContentType("text/css", "css");
		AddContentType("text/csv", "csv");
		AddContentType("text/html", "htm html shtml");
		AddContentType("text/plain", "asc brf conf def diff in list log pot srt text txt");
		AddContentType("video/mpeg", "m1v m2v mpe mpeg mpg");
		AddContentType("video/mp4", "mp4 mp4v mpg4");
		AddContentType("video/vnd.mpegurl", "m4u mxu");
		AddContentType("video/x-msvideo", "avi");
		AddContentType("application/msword", "doc");
		AddContentType("application/vnd.ms-powerpoint", "ppt");        
	}

	/// <summary>
	/// Method to look up content type based on file extension.  If the file extension
	/// isn't in the list, "application/octet-stream" is used.
	/// </summary>
	/// <param name="fileName">String to interpret file extension from.</param>
	/// <returns>Content type string based on extension.</returns>
	public static string GetContentType(string fileName)
	{
		// Takes the text after the last dot and lowercases it, so "Report.PDF" gives "pdf". A name
		// without a dot is used whole, so "txt" maps to text/plain. An empty name or one made only
		// of dots makes Last() throw, and a null name throws as well.
		var extension = fileName.Split(new[]{'.'}, StringSplitOptions.RemoveEmptyEntries).Last().ToLower();
		if (mDic.ContainsKey(extension))
		{
			return mDic[extension];
		}
		else
		{
			return "application/octet-stream";
		}
	}  
}
}
