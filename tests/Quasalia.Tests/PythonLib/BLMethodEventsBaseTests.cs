/*
 * Tests the helpers that BLMethodEventsBase gives to method-event scripts: empty checks, raising
 * errors, null defaults, setting money-like properties, and the guards on an unset proxy. The
 * nested Events subclass exposes the protected empty checks with fixed messages, so the tests can
 * assert on those messages.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.PythonLib;
using Forks.Utils;
using Xunit;

namespace Quasalia.Tests.PythonLib {

    public class BLMethodEventsBaseTests {

        /// <summary>
        /// Wraps the protected checks so each one raises a known message.
        /// </summary>
        private sealed class Events : BLMethodEventsBase {
            public void EmptyError(object value) { emptyError(value, "empty"); }
            public void EachEmptyError(object value, string prop) { eachEmptyError(value, prop, "empty item"); }
        }

        public sealed class Row {
            public string Name { get; set; }
            public int? Count { get; set; }
        }

        private readonly Events mEvents = new Events();

        [Fact]
        public void EmptyErrorRejectsOnlyNullAndEmptyStrings() {
            Assert.Equal("empty", Assert.Throws<ErrorException>(() => mEvents.EmptyError(null)).Message);
            Assert.Throws<ErrorException>(() => mEvents.EmptyError(""));
            // Only null and the empty string count as empty: whitespace, zero and DBNull all pass.
            mEvents.EmptyError(" ");
            mEvents.EmptyError(0);
            mEvents.EmptyError(DBNull.Value);
        }

        [Fact]
        public void EachEmptyErrorChecksEveryItemByPropertyNameIgnoringCase() {
            var rows = new List<Row> { new Row { Name = "a" }, new Row { Name = "" } };
            Assert.Equal("empty item", Assert.Throws<ErrorException>(() => mEvents.EachEmptyError(rows, "name")).Message);
            // Property names are matched ignoring case, so "name" and "NAME" both find Name. An
            // empty list has no items and raises nothing.
            mEvents.EachEmptyError(rows.GetRange(0, 1), "NAME");
            mEvents.EachEmptyError(new List<Row>(), "Name");
            // A property name that no item has raises ErrorException, the same as an empty value
            // does.
            Assert.Throws<ErrorException>(() => mEvents.EachEmptyError(rows, "Missing"));
            Assert.Throws<ArgumentNullException>(() => mEvents.EachEmptyError(new Row[] { null }, "Name"));
            // Assert.Throws needs the exact type, so a value that is not a collection must raise a
            // plain Exception, not a subclass of it.
            Assert.Throws<Exception>(() => mEvents.EachEmptyError(5, "Name"));
        }

        [Fact]
        public void ProxyMustBeSetBeforeUse() {
            // Reading proxy, or creating a BI through it, before any proxy has been set raises
            // ParameterCheckException.
            Assert.Throws<ParameterCheckException>(() => mEvents.proxy);
            Assert.Throws<ParameterCheckException>(() => mEvents.createBI<IDisposable>());
        }

        [Fact]
        public void ScriptHelpersRaiseAndDefault() {
            Assert.Equal("bad", Assert.Throws<ErrorException>(() => mEvents.error("bad")).Message);
            // isNull returns its second argument only when the first is null. Otherwise it returns
            // the first, whatever its type.
            Assert.Equal(3, mEvents.isNull(null, 3));
            Assert.Equal("x", mEvents.isNull("x", 3));
        }

        [Fact]
        public void SetMoneyClearsNullableAndRejectsOtherTypes() {
            var row = new Row { Count = 4 };
            // Setting null clears a nullable property, and the property is found under the
            // lowercase name "count".
            mEvents.setMoney(row, "count", null);
            Assert.Null(row.Count);
            Assert.Throws<Exception>(() => mEvents.setMoney(row, "Name", 1m));
            // A decimal is refused both for a string property and for an int? property.
            Assert.Throws<Exception>(() => mEvents.setMoney(row, "Count", 1m));
        }
    }
}
