/*
 * Attachment is a stored business object that describes one attached file: its Guid key, name,
 * content type, size, bytes and thumbnail, the uploader and upload time, and fields for content
 * kept in external storage. The parameterless constructor only assigns a fresh key. The upload
 * constructor chains to it and then fills the object from an ASP.NET posted file. It keeps the
 * request's input stream in a public field, so the bytes can be read from that stream instead of
 * from Data. It also trims the client-supplied file name to its last path segment and derives the
 * content type from that trimmed name.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2;
using System.Data;

using FendaVan.WebPluginFramework;
using System.IO;
using System.Web;
using QUASALIA.B3Frameworks.Exceptions;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;

namespace QUASALIA.B3Frameworks.BO
{
	/// <summary>
	/// 附件信息，一个BO对象可以有多个附件
	/// </summary>
	/// <remarks>
	/// 注意：任何业务单据中的附件控件，都是通过Ajax上传服务器端的，
	/// 因为附件的大小预先无法确定，但IIS默认的大小是4M，如果上传的附件
	/// 超过了该大小时，会发生异常，而且不论采用什么方式上传，一次都不能只上传该大小，
	/// 解决方案是修改IIS的上传大小，具体方式为：修改IIS安装目录下的machine.config的maxRequestLength属性值，将其设置
	/// 成较大以允许上传较大的节点，当外部客户端操作时，附加是单独提交的，但当使用单据对象操作时，这里的Data才有效，这意味着如果
	/// 提交的附件比较大的话，则会出现异常（如果没有修改maxRequestLength的话）
	/// </remarks>
	[KeyField("ID")]
	[DFClass]
	[BOClass]
	public class Attachment
	{
		public Attachment()
		{
			// Each instance gets a new Guid here, so the key exists before any save, and the
			// upload constructor inherits it through its this() chain.
			this.ID = Guid.NewGuid();
		}

		/// <summary>
		/// 根据Web上传控件构建附件对象
		/// </summary>
		public Attachment(HttpPostedFile postedFile)
			: this()
		{
			// Only the stream is kept; Data is left unset, so content from an upload is read
			// through __InputStream rather than from the byte array.
			this.__InputStream = postedFile.InputStream;

			this.Size = postedFile.ContentLength;
			this.FileName = postedFile.FileName;
			//IE会返回文件的全路径，火狐返回空，这里故特别处理下
			int slashPosition = this.FileName.LastIndexOfAny(new char[] { '/', '\\' });
			// For "C:\docs\a.txt" the last backslash is at index 7, so FileName becomes "a.txt". A
			// bare "a.txt" gives -1 and is kept as is. A name whose only slash is at index 0 is
			// also kept unchanged, because the test is > 0.
			if(slashPosition > 0)
			{
				this.FileName = this.FileName.Substring(slashPosition + 1);
			}
			// This must run after the trim above, because the content type is looked up from the
			// shortened file name.
			this.ContentType = ContentTypeUtil.GetContentType(this.FileName);

		}
		/// <summary>
		/// 输入流，在上传文件至CMS时，如果这个值不为空时，则直接从这个Stream
		/// 中读取字节流
		/// </summary>
		public Stream __InputStream;


		/// <summary>
		/// 附件的外部存储类型
		/// </summary>
		public string ExternalStorageType { get; set; }

		/// <summary>
		/// 附件的外部存储中的Key
		/// </summary>
		[DbColumn(Length=1000)]
		public string ExternalKey { get; set; }


		/// <summary>
		/// 判断当前附件是否是存储在外部(默认是false)
		/// </summary>
		[DbColumn(DefaultValue=false)]
		[LogicName("外部的")]
		public bool IsExternal { get; set; }


		/// <summary>
		/// 附件ID
		/// </summary>
		[DbColumn(AllowNull = false, DbType = SqlDbType.UniqueIdentifier)]
		public Guid ID { get; set; }


		/// <summary>
		/// 附件大小
		/// -1: 表示附件存储于外部文件中
		/// </summary>
		[LogicName("大小")]
		[DFFileSizeFormater]
		public int Size { get; set; }


		/// <summary>
		/// 文件名
		/// </summary>
		[LogicName("文件名")]
		[DbColumn(Length = 255)]
		public string FileName { get; set; }

		/// <summary>
		/// 附件内容类型
		/// </summary>
		[LogicName("类型")]
		[DbColumn(DbType = SqlDbType.VarChar, Length = 255)]
		public string ContentType { get; set; }

		/// <summary>
		/// 附件内容
		/// 指向底层表中的图片字段，用于直接在高层访问图片内容
		/// </summary>
		[DbColumn(DbType = SqlDbType.Image)]
		[LogicName("数据")]
		public byte[] Data { get; set; }


		/// <summary>
		/// 附件缩略图
		/// </summary>
		[LogicName("缩微图数据")]
		[DbColumn(DbType = SqlDbType.Image)]
		public byte[] ThumbData { get; set; }


		/// <summary>
		/// 附件上传人ID
		/// </summary>
		[LogicName("上传人ID")]
		public long CreateUser_ID { get; set; }


		/// <summary>
		/// 附件上传人
		/// </summary>
		[LogicName("上传人")]
		[ReferenceTo(typeof(WpfUser), "Name")]
		[Join("CreateUser_ID", "ID")]
		public string CreateUser_Name { get; set; }

		/// <summary>
		/// 附件创建时间
		/// </summary>
		[LogicName("上传时间")]
		public DateTime CreateTime
		{
			get { return this.mCreateTime; }
			set { this.mCreateTime = value; }
		}

		/// <summary>
		/// The backing field starts at the time of construction, so CreateTime holds the
		/// construction time unless it is set explicitly.
		/// </summary>
		DateTime mCreateTime = DateTime.Now;

	}
}
