/*
 * Recreates a project template's folder tree under a destination folder and renames it for a
 * client; the source path, destination path and client name all come from app settings. Folders
 * are created first so that the file pass has somewhere to write, then files are copied with
 * "TestClient" in their paths replaced by the client name. Folders named "web" are skipped in both
 * passes, as are .dll and .pdb files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Configuration;

namespace SolutionGenerator
{
	public class Program
	{
		static void Main(string[] args)
		{
			new Program().CopyProjectTemplateFiles();
		}

		private void CopyProjectTemplateFiles()
		{
			var sourceDir = new DirectoryInfo(ConfigurationManager.AppSettings["ProjectTemplateSource"]);
			var destinationDir = new DirectoryInfo(ConfigurationManager.AppSettings["ProjectDestination"]);

			// The folder pass must come first, because File.Copy and StreamWriter do not create
			// missing parent directories.
			CopyFolders(sourceDir, destinationDir);
			CopyFiles(sourceDir, destinationDir);
		}

		private void CopyFolders(DirectoryInfo parentDirectory, DirectoryInfo destinationDir)
		{
			// Create directory in destination directory
			foreach (DirectoryInfo dir in parentDirectory.GetDirectories())
			{
				if (dir.Name.ToLower() == "web") // don't need the web directory
				{
					continue;
				}
				// Get the path for the new directory
				string dirPath = destinationDir.FullName + dir.FullName.Replace(ConfigurationManager.AppSettings["ProjectTemplateSource"], string.Empty);

				// The path is built by stripping the source prefix and appending the rest to the
				// destination: with source C:\T, C:\T\TestClient.Core and destination D:\Out, this
				// gives D:\Out\TestClient.Core, then D:\Out\Acme.Core.
				Directory.CreateDirectory(dirPath.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
				// The same root destination is passed down, since each path is rebuilt from the
				// full source path.
				CopyFolders(dir, destinationDir);
			}
		}

		private void CopyFiles(DirectoryInfo parentDirectory, DirectoryInfo destinationDir)
		{
			DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
			foreach (FileInfo fi in parentDirectory.GetFiles())
			{
				if (fi.Extension.ToLower().Contains("dll") || fi.Extension.ToLower().Contains("pdb"))
				{
					continue;
				}
				string newPath = destinationDir.FullName + fi.FullName.Replace(ConfigurationManager.AppSettings["ProjectTemplateSource"], string.Empty);
				if (fi.Name.ToLower() == "key.snk") 
				{
					// The key file is copied byte for byte, not rewritten as text; File.Copy
					// without overwrite throws if the target already exists.
					File.Copy(fi.FullName, newPath.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
				}
				else if (fi.Name.ToLower().Contains(".sln"))
				{
					File.Copy(fi.FullName, newPath.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
					StreamReader sr = new StreamReader(newPath.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
					string text = sr.ReadToEnd();
					// CurrentEncoding is read after ReadToEnd, so it reflects any detected byte
					// order mark and the rewrite keeps that encoding.
					Encoding fileEncoding = sr.CurrentEncoding;
					sr.Close();

					StreamWriter sw = new StreamWriter(newPath.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]), false, fileEncoding);

					sw.Write(text.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
					sw.Close();
				}
				else
				{
					// The file may contain a reference to the test client name and needs to be redone
					// open the current file
					var sr = new StreamReader(fi.FullName);
					string text = sr.ReadToEnd();

					// write the file to the client directory
					var sw = new StreamWriter(newPath.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
					sw.Write(text.Replace("TestClient", ConfigurationManager.AppSettings["ClientName"]));
					sw.Close();
					sr.Close();
				}

			}
			foreach (DirectoryInfo dir in subDirectories)
			{
				if(dir.Name.ToLower() != "web") // don't need the web directory
				{
					CopyFiles(dir, destinationDir);
				}
			}
		}
	}
}
