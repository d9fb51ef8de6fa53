/*
 * Persists a list of T to one file, either as JSON through JsonUtility or as binary XML through
 * DataContractSerializer. Every write replaces the whole file. AddEntry loads the list, appends
 * one entry and saves it again. Clear writes an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;

public class SafeLog<T>
{

  /// <summary>
  /// JsonUtility cannot serialize a bare list, so the list is carried as an array field. Get
  /// returns a fresh List copy.
  /// </summary>
  [System.Serializable]
  private class ListS {
    public T[] v = new T[]{};
    public List<T> Get() {
      return new List<T>(v);
    }
    public ListS(List<T> v) {
      this.v = v.ToArray();
    }
  }

  public string filename;
  /// <summary>
  /// Binary is the default format; the format chosen must match the one used when the file was
  /// written.
  /// </summary>
  public SafeLogType format = SafeLogType.FMT_BINARY;

  public SafeLog(string filename, SafeLogType format = SafeLogType.FMT_BINARY) {
    this.filename = filename;
    this.format = format;
  }

  public void Save(List<T> list) { 
        
    switch(format) {
      case SafeLogType.FMT_JSON:
        File.WriteAllText(filename, JsonUtility.ToJson(new ListS(list), true));
        break;
      case SafeLogType.FMT_BINARY:
        // FileMode.Create truncates any existing file. FileShare.None blocks other opens while the
        // write is in progress.
        Stream filestream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
        DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>));
        XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(filestream);
        serializer.WriteObject(writer, list);
        writer.Flush();
        writer.Close();
        filestream.Close();
        break;
      default:
        throw new UnityException("format unsupported " + format);
    }
  }
  /// <summary>
  /// A missing file returns an empty list; any other failure, such as a bad format, is thrown.
  /// </summary>
  public List<T> Load() {
    try {
        
      List<T> list;
      switch(format) {
        case SafeLogType.FMT_JSON:
          list = JsonUtility.FromJson<ListS>(File.ReadAllText(filename)).Get();
        break;
        case SafeLogType.FMT_BINARY:
        Stream filestream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
        DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>));
        // Quotas.Max removes the reader's size limits, so a large log can be read back whole.
        XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(filestream, XmlDictionaryReaderQuotas.Max);
        list = (List<T>)serializer.ReadObject(reader);
        reader.Close();
        filestream.Close();
        break;
        default:
          throw new UnityException("format unsupported " + format);
      }
      
        Debug.Log("list: " + list.Count + " elements");
        return list;
    } catch(FileNotFoundException) {
      return new List<T>();
    }
    
  }

  /// <summary>
  /// Reads, appends and rewrites the whole file, so cost grows with the log size. A load that fails
  /// throws before the save, so the file is kept.
  /// </summary>
  public void AddEntry(T e) {
    List<T> l = Load();
    l.Add(e);
    Save(l);
  }

  public void Clear() {
    Save(new List<T>());
  }
}
