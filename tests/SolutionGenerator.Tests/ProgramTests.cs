/*
 * Builds a template tree under the temp folder, points the app configuration at it, runs the
 * generator's Main through reflection and checks the output. TestClient becomes Acme in names and
 * text, the key keeps its bytes, the web folder and dll are not copied, and the solution stays
 * UTF-16.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace SolutionGenerator.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void MakesClientSolutionFromTemplate()
		{
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string source = Path.Combine(root, "template"), destination = Path.Combine(root, "out");
			string project = Path.Combine(source, "TestClient.Core");
			Directory.CreateDirectory(project);
			Directory.CreateDirectory(Path.Combine(source, "web"));
			File.WriteAllText(Path.Combine(source, "web", "page.html"), "TestClient");
			File.WriteAllText(Path.Combine(source, "TestClient.sln"), "Project TestClient.Core", Encoding.Unicode);
			File.WriteAllText(Path.Combine(project, "TestClient.cs"), "class TestClient {}");
			// The key holds the client name plus a non-text byte, so the later byte comparison
			// shows it is copied unchanged.
			byte[] key = Encoding.Latin1.GetBytes("\xFFTestClient");
			File.WriteAllBytes(Path.Combine(project, "key.snk"), key);
			File.WriteAllText(Path.Combine(project, "TestClient.dll"), "");
			string config = Path.Combine(root, "App.config");
			File.WriteAllText(config, $"<configuration><appSettings><add key=\"ProjectTemplateSource\" value=\"{source}\"/><add key=\"ProjectDestination\" value=\"{destination}\"/><add key=\"ClientName\" value=\"Acme\"/></appSettings></configuration>");
			// Main reads its three settings from this file, so this must come before the call.
			AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", config);

			typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });

			string core = Path.Combine(destination, "Acme.Core");
			Assert.Equal(new[] { core }, Directory.GetDirectories(destination));
			// GetFiles gives no set order, so names are sorted ordinally.
			Assert.Equal(new[] { Path.Combine(core, "Acme.cs"), Path.Combine(core, "key.snk") }, Directory.GetFiles(core).OrderBy(f => f, StringComparer.Ordinal));
			Assert.Equal("class Acme {}", File.ReadAllText(Path.Combine(core, "Acme.cs")));
			Assert.Equal(key, File.ReadAllBytes(Path.Combine(core, "key.snk")));
			// Encoding.Unicode writes a byte order mark, so it is expected before the renamed
			// text.
			Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("Project Acme.Core")), File.ReadAllBytes(Path.Combine(destination, "Acme.sln")));
		}
	}
}
