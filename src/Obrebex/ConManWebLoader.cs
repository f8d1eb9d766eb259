using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;

namespace Obrebex
{
    /// <summary>
    /// Downloads extra ConMan documents from a web address and hands them to ConMan. LevelLoader
    /// waits for HasLoaded before loading the next scene.
    /// The manifest is &lt;address&gt;/ConManSettings.xml, a ConMan document whose FileManifest
    /// element holds string list entries, one file name each; every listed file is then read from
    /// &lt;address&gt;/ConManFiles/&lt;name&gt;. With no address, or when a download fails
    /// (logged), HasLoaded is still set, so the game starts on its own files.
    /// Downloads run with HttpClient on a background Task; this behaviour polls the Task once a
    /// frame, so ConMan is only touched on the main thread.
    /// </summary>
    public class ConManWebLoader : MonoBehaviour
    {
        /// <summary>
        /// One client for every download. The timeout bounds how long the game waits at start for
        /// an address that does not answer.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// Base web address, e.g. "http://example.com/game". Empty means nothing is downloaded.
        /// </summary>
        [SerializeField] private string _baseAddress;

        public bool HasLoaded { get; private set; }

        private IEnumerator Start()
        {
            if (_baseAddress.IsNullOrWhitespace())
            {
                Debug.Log("ConManWebLoader: no base address set, using the built-in ConMan files.");
                HasLoaded = true;
                yield break;
            }

            string root = _baseAddress.Trim().TrimEnd('/') + "/";

            XmlDocument manifest = null;
            yield return StartCoroutine(DownloadDocument(root + ConMan.FILE_LOCATION_WEB + ".xml", doc => manifest = doc));

            if (manifest != null)
            {
                foreach (string fileName in ReadManifest(manifest))
                {
                    XmlDocument file = null;
                    yield return StartCoroutine(DownloadDocument(root + ConMan.FILESET_LOCATION_WEB + "/" + fileName, doc => file = doc));

                    // A failed file ends the download; documents already handed over stay loaded.
                    if (file == null) { break; }

                    ConMan.LoadDocument(file);
                }
            }

            HasLoaded = true;
        }

        /// <summary>
        /// The file names listed as string list entries (their val) in every FileManifest category,
        /// written as ConMan reads categories: a FileManifest element or a Category with that id.
        /// </summary>
        private static List<string> ReadManifest(XmlDocument manifest)
        {
            List<string> fileNames = new List<string>();
            string manifestPath = "//" + ConMan.FILE_MANIFEST_CATEGORY + " | //Category[@id='" + ConMan.FILE_MANIFEST_CATEGORY + "']";
            foreach (XmlNode category in manifest.SelectNodes(manifestPath))
            {
                foreach (XmlNode node in category.ChildNodes)
                {
                    if (node.Name != ConMan.STRING_NAME || node.Attributes[ConMan.LIST_ATTRIBUTE] == null)
                    { continue; }

                    XmlAttribute value = node.Attributes[ConMan.VALUE_ATTRIBUTE];
                    if (value != null && !value.Value.IsNullOrWhitespace())
                    { fileNames.Add(value.Value.Trim()); }
                }
            }
            return fileNames;
        }

        /// <summary>
        /// Downloads and parses one XML document, then calls done with it, or with null after
        /// logging an error when the download or the parse fails.
        /// </summary>
        private IEnumerator DownloadDocument(string address, Action<XmlDocument> done)
        {
            Task<string> download = Task.Run(() => DownloadText(address));
            while (!download.IsCompleted)
            { yield return null; }

            if (download.IsFaulted || download.IsCanceled)
            {
                // A timeout shows up as a cancelled Task.
                Debug.LogError("ConManWebLoader: could not download " + address + ": "
                    + (download.Exception != null ? download.Exception.GetBaseException().Message : "timed out"));
                done(null);
                yield break;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            { doc.LoadXml(download.Result); }
            catch (Exception e)
            {
                Debug.LogError("ConManWebLoader: could not parse " + address + ": " + e.Message);
                done(null);
                yield break;
            }

            done(doc);
        }

        private static async Task<string> DownloadText(string address)
        {
            using (HttpResponseMessage response = await Client.GetAsync(address).ConfigureAwait(false))
            {
                // A status other than 2xx counts as a failed download.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
