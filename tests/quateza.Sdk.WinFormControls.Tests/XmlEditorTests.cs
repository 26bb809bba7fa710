using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using quateza.Sdk.WinFormControls.XmlEditor;
using quateza.Sdk.WinFormControls.XmlEditor.MultiEditor;
using quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor;
using Xunit;

namespace quateza.Sdk.WinFormControls.Tests
{
    public class XmlEditorTests
    {
        private static XmlDocument Config()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<config><server><port values=\"1..100\">8</port></server><mode values=\"a|b\">a</mode><secret hidden=\"1\">x</secret></config>");
            return xml;
        }

        // 046-07: the generator writes editor classes for the values attributes and leaves hidden items out
        [Fact]
        public void GeneratorWritesAConverterPerValuesAttribute()
        {
            string code = new XmlEditorGenerator(ValuesProviderList.GetDefaultValuesProviderList(), ValuesProviderList.GetDefaultSecProviderList())
                .GenerateCode(Config(), "/config", null, "Cfg", false).ToString();
            Assert.Contains(":IntRangeTypeConverter", code);
            Assert.Contains("base(1, 100)", code);
            Assert.Contains("base(new String[] { \"a\", \"b\" })", code);
            Assert.DoesNotContain("secret", code);
            Assert.Throws<ArgumentException>(() => new XmlEditorGenerator(null, null).GenerateCode(Config(), "/nothing", null, "Cfg", false));
        }

        private static string ReadOnlyItem(string readOnly, string name)
        {
            return "readOnly = " + readOnly + ";" + Environment.NewLine + "            name = \"" + name + "\";";
        }

        // readOnly="1" on an element and the readOnly argument reach the generated leaf items
        [Fact]
        public void GeneratorWritesTheReadOnlyFlagIntoTheLeaves()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<config><server readOnly=\"1\"><port>8</port></server><mode>a</mode></config>");
            var generator = new XmlEditorGenerator(null, null);
            string code = generator.GenerateCode(xml, "/config", null, "Cfg", false).ToString();
            Assert.Contains(ReadOnlyItem("true", "port"), code);
            Assert.Contains(ReadOnlyItem("false", "mode"), code);
            Assert.Contains(ReadOnlyItem("true", "mode"), generator.GenerateCode(xml, "/config", null, "Cfg", true).ToString());
        }

        [Fact]
        public void CompilerBuildsValidSourceAndReportsErrors()
        {
            var compiler = new XmlEditorCompiler();
            var assembly = compiler.Compile("A", "public class A : quateza.Sdk.WinFormControls.XmlEditor.XmlEditorCompiler { }", null);
            Assert.NotNull(assembly.GetType("A"));
            var error = Assert.Throws<XmlEditorCompilerException>(() => compiler.Compile("B", "public class B : Missing { }", null));
            Assert.Contains("Missing", error.Message);
        }

        // The generated source names editor base types that exist nowhere in the repository, so
        // the control stops when it compiles it.
        [Fact]
        public void EditorControlStopsAtCompilingTheGeneratedSource()
        {
            var error = Assert.Throws<XmlEditorCompilerException>(() => new XmlEditorControl(Config(), "Cfg", "/config", null, XmlEditorControlDisplayStyle.ExpandAll,
                false, ValuesProviderList.GetDefaultValuesProviderList(), ValuesProviderList.GetDefaultSecProviderList(), null));
            Assert.DoesNotContain("Microsoft.JScript", error.Message);
            Assert.Contains("class Cfg : AbstractXmlEditorWithAttributeSupport", error.SourceCode);
            Assert.Throws<ArgumentException>(() => new XmlEditorControl(Config(), "1Cfg", "/config", null, XmlEditorControlDisplayStyle.ExpandAll, false, null, null, null));
        }

        [Theory]
        [InlineData("btAdd", MultiEditorForm.ActionEnum.Add, DialogResult.OK)]
        [InlineData("btRemove", MultiEditorForm.ActionEnum.Remove, DialogResult.OK)]
        [InlineData("btCancel", MultiEditorForm.ActionEnum.Cancel, DialogResult.Cancel)]
        public void MultiEditorFormReturnsTheChosenAction(string button, MultiEditorForm.ActionEnum action, DialogResult result)
        {
            using (var form = new MultiEditorForm())
            {
                Assert.Equal(result, ControlsTests.WhileShown(form.ShowDialog, f => ((Button)f.Controls.Find(button, false).Single()).PerformClick()));
                Assert.Equal(action, form.Action);
            }
        }
    }
}
