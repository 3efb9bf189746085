/*
 * Exposes the JSON-RPC calls that fetch and save form and list models, fetch templates, return a
 * fixed set of tiles, download icons, and read or query choice boxes. Each model call resolves a
 * path in the Ert tree and checks the entry type before casting its data; saves then call
 * ServerInfo.Inc. DownloadIcons depends on icon tags already registered in Tile, which GetMyTiles
 * does while building its tiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[Rpc]
	public static class HippoRpcs {

		[Rpc]
		public static FormModel GetForm(string path) {
			// GetFormErtEntry has already confirmed the hippo.form type, so this cast matches what
			// Register stored.
			return (FormModel)GetFormErtEntry(path).Data;
		}

		[Rpc]
		public static TemplateModel GetTemplate(string path) {
			var entry = GetErtEntry(path, "hippo.template");
			return (TemplateModel)entry.Data;
		}

		[Rpc]
		public static void SaveForm(string path, FormModel model) {
			var entry = GetFormErtEntry(path);
			entry.SetData(model);
			ServerInfo.Inc();
		}

		[Rpc]
		public static ListModel GetList(string path) {
			return (ListModel)GetListErtEntry(path).Data;
		}

		[Rpc]
		public static void SaveList(string path, ListModel model) {
			var entry = GetListErtEntry(path);
			entry.SetData(model);
			ServerInfo.Inc();
		}

		[Rpc]
		public static List<Tile> GetMyTiles() {
			// Each request re-reads and hashes every embedded icon to compute its tag. The fourth
			// tile leaves Type at its list default.
			var list = new List<Tile>(3) {
				new Tile { Path = "/Sale/Hippo/OrderList", Title = "订单", IconETag = GetIconETag("1.png") },
				new Tile { Path = "/Sale/Hippo/PreOrderList", Title = "销售预报", IconETag = GetIconETag("2.png") },
				new Tile { Path = "/Sale/Hippo/PreOrderForm", Title = "新建销售预报", Type = HippoViewType.Form, IconETag = GetIconETag("3.png") },
				new Tile { Path = "/MainSystem/WPFFrameworks/SampleList/User", Title = "用户", IconETag = GetIconETag("7.png") },
			};
			return list;
		}

		[Rpc]
		public static List<byte[]> DownloadIcons(string[] etags) {
			// A tag not yet registered makes Tile.GetIcon throw, which fails the whole batch.
			return etags.Select(Tile.GetIcon).ToList();
		}

		[Rpc]
		public static ChoiceBoxModel GetChoiceBox(string kind) {
			ChoiceBoxModel model;
			ChoiceBoxProvider provider;
			ChoiceBox.Get(kind, out model, out provider);
			return model;
		}

		[Rpc]
		public static ChoiceBoxResult QueryChoiceBox(string kind, ChoiceBoxArgs args) {
			ChoiceBoxModel model;
			ChoiceBoxProvider provider;
			ChoiceBox.Get(kind, out model, out provider);
			// The provider receives the same kind path it was registered under, together with the
			// client's arguments.
			return provider(kind, args);
		}

		private static Stream OpenIconStream(string png) {
			// Icons are looked up under the Quasalia.Hippo.Icons resource prefix; for example,
			// 1.png becomes Quasalia.Hippo.Icons.1.png.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("Quasalia.Hippo.Icons." + png);
		}

		private static string GetIconETag(string png) {
			return Tile.GetIconETag(OpenIconStream, png);
		}

		private static Entry GetFormErtEntry(string path) {
			return GetErtEntry(path, "hippo.form");
		}

		private static Entry GetListErtEntry(string path) {
			return GetErtEntry(path, "hippo.list");
		}

		private static Entry GetErtEntry(string path, string entryType) {
			var entry = Entry.CurrentRoot.GetPath(path);
			// A mismatched type throws before any cast, so a wrong path cannot return another
			// model's data.
			if (entry.Type != entryType) {
				throw new ArgumentException("Not expected entry type.");
			}
			return entry;
		}
	}

}
