/*
 * Saves and loads single objects as BSON files under Unity's persistent data path. Save wraps the
 * value in a one-element list, and Load reads a list back and returns its first element, so Load
 * expects files in the shape Save writes. Save reports any failure by returning false. Load logs
 * the exception message and throws again, so callers must catch. An optional converter can be
 * supplied to Load for types the default serializer cannot rebuild.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;

namespace Assets.Script.Game.IO
{
    public class StreamingAssetsFileManager
    {
        private readonly string _path;

        public StreamingAssetsFileManager()
        {
            _path = Application.persistentDataPath;
        }

        public bool Save<T>(string fileName, T content)
        {
            try
            {
                fileName = Path.Combine(_path, fileName);

                Debugger.Info("Saving file " + fileName, Debugger.LogCategory.Assets);

                // FileMode.Create overwrites any existing file of that name, so a save fully
                // replaces the previous content.
                using (var fileStream = new FileStream(fileName, FileMode.Create))
                {
                    using (var writer = new BsonWriter(fileStream))
                    {
                        var serializer = new JsonSerializer();
                        // Wrapping in a list makes the BSON root an array, which is what the
                        // reader in Load is told to expect.
                        serializer.Serialize(writer, new List<T>() { content });
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public T Load<T>(string fileName, JsonConverter converter = null)
        {
            try
            {
                fileName = Path.Combine(_path, fileName);

                Debugger.Info("Loading file " + fileName, Debugger.LogCategory.Assets);

                byte[] fileData;

                if (fileName.Contains("://"))
                {
                    var request = new WWW(fileName);
                    while (!request.isDone)
                    {
                        //delay until ready
                    }

                    fileData = request.bytes;
                }
                else
                {
                    fileData = File.ReadAllBytes(fileName);
                }

                using (var memoryStream = new MemoryStream(fileData))
                {
                    // The true argument makes the reader treat the root as an array, matching
                    // Save's list wrapper; dates are read as UTC.
                    using (var reader = new BsonReader(memoryStream, true, DateTimeKind.Utc))
                    {
                        var serializer = new JsonSerializer();

                        if (converter != null)
                        {
                            serializer.Converters.Add(converter);
                        }

                        var list = serializer.Deserialize<List<T>>(reader);
                        // An empty list makes this index throw; the catch below logs the error and
                        // passes it on.
                        return list[0];
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.Error(e.Message, Debugger.LogCategory.Assets);
	            throw e;
            }
        }

        /// <summary>
        /// Resolves against the same base folder as Save and Load, but checks only the local file
        /// system.
        /// </summary>
        public bool FileExists(string fileName)
        {
            fileName = Path.Combine(_path, fileName);
            return File.Exists(fileName);
        }
    }
}
