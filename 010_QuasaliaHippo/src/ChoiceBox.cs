/*
 * Stores choice box registrations in the Ert entry tree and looks them up again. Register pairs a
 * model with its provider under a path of type hippo.choicebox. Get, which the RPCs call, returns
 * both halves.
 */
using System;
using Forks.EnterpriseServices.Ert;
using Forks.Utils;

namespace Quasalia.Hippo {

	public static class ChoiceBox {

		public const string ERT_TYPE = "hippo.choicebox";

		public static void Register(string kindPath, ChoiceBoxModel model, ChoiceBoxProvider provider) {
			var data = Tuple.Create(model, provider);
			// Registering the same path twice fails this check rather than replacing the first
			// registration.
			PCheck.IsTrue(!Entry.CurrentRoot.PathExist(kindPath), "[Hippo ChoiceBox] provider \"{0}\" already registered", kindPath);
			Entry.CreateEntry(kindPath, Entry.CurrentRoot, data, ERT_TYPE);
		}

		public static void Get(string kindPath, out ChoiceBoxModel model, out ChoiceBoxProvider provider) {
			Entry entry;
			RCheck.True(Entry.CurrentRoot.TryGetPath(kindPath, out entry), "[Hippo ChoiceBox] \"{0}\" not registered", kindPath);
			// The type check comes before the cast, so an entry of another type at this path is
			// reported rather than miscast.
			RCheck.Assert(entry.Type == ERT_TYPE, "[Hippo ChoiceBox] ert path \"{0}\" not ChoiceBox", kindPath);
			var data = (Tuple<ChoiceBoxModel, ChoiceBoxProvider>)entry.Data;
			model = data.Item1;
			provider = data.Item2;
		}

	}

}
