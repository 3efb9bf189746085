/*
 * xUnit tests for the Hippo layer. Models are registered under paths through static Register
 * methods, then read, queried or saved through HippoRpcs. Wrong-type or unregistered paths raise
 * exceptions. A second Register on a taken path throws unless true is passed, so each test builds
 * fresh paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.Ert;
using Quasalia.Hippo;
using Xunit;

namespace Quasalia.Tests.Hippo {

    public class HippoTests {

        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, so each call gives a distinct
        /// path such as "/Tests/Form/" plus those digits, and tests never collide on registrations.
        /// </summary>
        private static string NewPath(string kind) {
            return "/Tests/" + kind + "/" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void ChoiceBoxIsRegisteredOnceAndQueriedThroughItsProvider() {
            var path = NewPath("ChoiceBox");
            var model = new ChoiceBoxModel(ChoiceBoxModel.TYPE_TABLE, valueColumn: 1);
            string seen = null;
            ChoiceBox.Register(path, model, (kind, args) => { seen = kind + ":" + args.Input; return new ChoiceBoxResult(); });

            Assert.Same(model, HippoRpcs.GetChoiceBox(path));
            Assert.NotNull(HippoRpcs.QueryChoiceBox(path, new ChoiceBoxArgs { Input = "pork" }));
            Assert.Equal(path + ":pork", seen);
            // Registering the same path again without the replace flag must throw.
            Assert.ThrowsAny<Exception>(() => ChoiceBox.Register(path, model, null));
            Assert.Throws<InvalidOperationException>(() => HippoRpcs.GetChoiceBox(NewPath("None")));
        }

        [Fact]
        public void ChoiceBoxRejectsAPathOfAnotherType() {
            var path = NewPath("Form");
            FormModel.Register(path, new FormModel());
            Assert.Throws<InvalidOperationException>(() => HippoRpcs.GetChoiceBox(path));
        }

        [Fact]
        public void FormsAndListsAreSavedInPlaceAndCheckedByType() {
            var formPath = NewPath("Form");
            var listPath = NewPath("List");
            FormModel.Register(formPath, new FormModel { Title = "old" });
            ListModel.Register(listPath, new ListModel { Title = "list" });

            // SaveForm overwrites the form registered at the path, so GetForm reads back "new".
            HippoRpcs.SaveForm(formPath, new FormModel { Title = "new" });
            Assert.Equal("new", HippoRpcs.GetForm(formPath).Title);
            Assert.Equal("list", HippoRpcs.GetList(listPath).Title);
            // Passing true lets Register replace an existing entry instead of throwing.
            FormModel.Register(formPath, new FormModel { Title = "replaced" }, true);
            Assert.Equal("replaced", HippoRpcs.GetForm(formPath).Title);

            // A type mismatch here is an ArgumentException, unlike the InvalidOperationException
            // from GetChoiceBox.
            Assert.Throws<ArgumentException>(() => HippoRpcs.GetForm(listPath));
            Assert.Throws<ArgumentException>(() => HippoRpcs.SaveList(formPath, new ListModel()));
            Assert.ThrowsAny<Exception>(() => ListModel.Register(listPath, new ListModel()));
        }

        [Fact]
        public void TemplatesAreReadBack() {
            var path = NewPath("Template");
            TemplateModel.Register(path, new TemplateModel { Template = "<b/>" });
            Assert.Equal("<b/>", HippoRpcs.GetTemplate(path).Template);
        }

        [Fact]
        public void TilesCarryIconsThatDownloadByETag() {
            var tiles = HippoRpcs.GetMyTiles();
            Assert.Equal(4, tiles.Count);
            Assert.Equal(HippoViewType.Form, tiles[2].Type);
            Assert.Equal(HippoViewType.List, tiles[0].Type);

            var icons = HippoRpcs.DownloadIcons(tiles.Select(t => t.IconETag).ToArray());
            // Every downloaded icon must begin with the PNG signature bytes 0x89 'P' 'N' 'G'.
            Assert.All(icons, bytes => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4)));
            Assert.Equal(4, tiles.Select(t => t.IconETag).Distinct().Count());
            // An ETag that matches no icon raises KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => HippoRpcs.DownloadIcons(new[] { "unknown!" }));
        }
    }
}
