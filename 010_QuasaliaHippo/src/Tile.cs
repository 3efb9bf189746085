/*
 * Describes a launcher tile and keeps a static map from each icon tag to the loader that produced
 * it. GetIconETag hashes an icon stream into a short tag and records the loader. GetIcon later
 * reloads the full bytes for a recorded tag, so a tag must be produced before it can be served.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Utils;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class Tile {

		public string Title { get; set; }

		public string Path { get; set; }

		public bool IsFolder { get; set; }

		public string IconETag { get; set; }

		public string Type {
			get { return this.mType; }
			set { this.mType = value; }
		}
		private string mType = HippoViewType.List;

		private static readonly IDictionary<string, Tuple<Func<string, Stream>, string>> mIconHash = new Dictionary<string, Tuple<Func<string, Stream>, string>>();

		public static string GetIconETag(Func<string, Stream> iconGetter, string arg) {
			ResetUtil.Add(mIconHash.Clear);
			using (var input = iconGetter(arg)) {
				var bytes = MD5.Create().ComputeHash(input);
				// The tag is the first 8 Base64 characters of the MD5 hash, with + and / swapped
				// for - and _; for a repeated tag, the first recorded loader is kept.
				var etag = Convert.ToBase64String(bytes).Substring(0, 8).Replace('+', '-').Replace('/', '_');
				if (!mIconHash.ContainsKey(etag)) {
					mIconHash.Add(etag, Tuple.Create(iconGetter, arg));
				}
				return etag;
			}
		}

		public static byte[] GetIcon(string etag) {
			var tuple = mIconHash[etag];
			using (var input = tuple.Item1(tuple.Item2)) {
				// The stream must report its Length. The loop reads until the buffer is full,
				// because one Read may return fewer bytes, and it throws if the stream ends early.
				var bytes = new byte[input.Length];
				int count, total = 0;
				while (total < bytes.Length) {
					count = input.Read(bytes, total, bytes.Length - total);
					if (count == 0) {
						throw new EndOfStreamException();
					}
					total += count;
				}
				return bytes;
			}
		}

	}

}
