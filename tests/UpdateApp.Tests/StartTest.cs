/*
 * Checks that the compiled .exe of each program carries its main window and every logo path that
 * the SpezificUpdateApp MainWindow XAML or code-behind names. The resource blob is read straight
 * from the PE image, so the assembly is never loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace UpdateApp.Tests
{
    public class StartTest
    {
        // Der Start braucht in der .exe das Fenster (mainwindow.baml) und jedes Logo, das MainWindow nennt.
        [Theory]
        [InlineData("SpezificUpdateApp")]
        [InlineData("UpdateApp")]
        public void Exe_enthaelt_Fenster_und_Logos(string programm)
        {
            string basis = AppContext.BaseDirectory.TrimEnd('/', '\\');
            // For an output folder such as bin/Debug/net48, this yields Debug, so the same
            // configuration's build is checked.
            string konfiguration = Path.GetFileName(Path.GetDirectoryName(basis));
            // Five levels up from net48 is the repository root.
            string src = Path.GetFullPath(Path.Combine(basis, "..", "..", "..", "..", "..", "src"));
            string exe = Path.Combine(src, programm, "bin", konfiguration, "net48", programm + ".exe");

            using var pe = new PEReader(File.OpenRead(exe));
            MetadataReader md = pe.GetMetadataReader();
            ManifestResource res = md.ManifestResources.Select(md.GetManifestResource)
                .Single(r => md.GetString(r.Name) == programm + ".g.resources");
            PEMemoryBlock block = pe.GetSectionData(pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress);
            // The resource's Offset counts from the start of the CLI resources directory.
            BlobReader blob = block.GetReader((int)res.Offset, block.Length - (int)res.Offset);
            // Each embedded resource begins with a four-byte length, followed by that many bytes
            // of .resources data.
            byte[] daten = blob.ReadBytes(blob.ReadInt32());

            using var reader = new ResourceReader(new MemoryStream(daten));
            var namen = reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key).ToList();
            Assert.Contains("mainwindow.baml", namen);

            string fenster = Path.Combine(src, "SpezificUpdateApp", "MainWindow.xaml");
            // This captures the text from HerstellerLogo/ up to the closing quote, lowercased to
            // compare with keys such as mainwindow.baml.
            var logos = Regex.Matches(File.ReadAllText(fenster) + File.ReadAllText(fenster + ".cs"), @"/(HerstellerLogo/[^""]+)""")
                .Select(m => m.Groups[1].Value.ToLowerInvariant()).Distinct().ToList();
            Assert.Equal(9, logos.Count);
            Assert.All(logos, logo => Assert.Contains(logo, namen));
        }
    }
}
