/*
 * Saves and loads whole text files as single strings. Config files go under the project's
 * Resources/InterConfigFile folder, and other files go under Application.persistentDataPath. Save
 * methods add .txt to a name that lacks it, then replace any existing content with the data plus a
 * line break. Load methods read line by line and join the lines with no separator, so line breaks
 * are lost.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
public class FileReadWriteManager : Singleton<FileReadWriteManager>
{
    private string m_sPath;
    private ArrayList m_aArray;
    private string m_sFileName = "FileName.txt";
    static string FilePath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }
    public void SaveConfigFile(string sName, string sData)
    {


        // Contains, not EndsWith, is used, so "a.txt.bak" counts as already having the extension.
        if (!sName.Contains(".txt"))
        {
            sName += ".txt";
        }


        fnCreateFile(Application.dataPath + "/Resources/InterConfigFile/", sName, sData);


    }
    public string LoadConfigFile(string sName)
    {


        // Unlike the other methods, this uses the name exactly as given; no .txt is added.
        ArrayList m_aArray = fnLoadFile(Application.dataPath + "/Resources/InterConfigFile/", sName);

        string m_sReturn = string.Empty;
        foreach (object m_cEntry in m_aArray)
        {
            m_sReturn += m_cEntry;
        }
        return m_sReturn;

    }

    public void SaveFile(string sName, string sData)
    {
        if (!sName.Contains(".txt"))
        {
            sName += ".txt";
        }
        fnCreateFile(FilePath, sName, sData);
    }


    public string LoadFile(string sName)
    {
        if (!sName.Contains(".txt"))
        {
            sName += ".txt";
        }
        ArrayList m_aArray = fnLoadFile(FilePath, sName);

        string m_sReturn = string.Empty;
        foreach (object m_cEntry in m_aArray)
        {
            m_sReturn += m_cEntry;
        }
        return m_sReturn;
    }

    private void fnCreateFile(string sPath, string sName, string sData)
    {
        StreamWriter file;
        FileInfo fileInfo = new FileInfo(sPath + "//" + sName);

        //不存在则创建文件
        if (!fileInfo.Exists)
        {
            file = fileInfo.CreateText();
        }
        else
        {
            // Writing null through a fresh StreamWriter empties the file, and AppendText then
            // writes onto the empty file, so the net effect is an overwrite.
            string sNoText = null;
            using (StreamWriter sW = new StreamWriter(sPath + "//" + sName))
            {
                sW.Write(sNoText);
            }
            file = fileInfo.AppendText();
        }



        file.WriteLine(sData);
        file.Close();
        file.Dispose();

    }

    private ArrayList fnLoadFile(string sPath, string sName)
    {
        // File.OpenText throws if the file does not exist; nothing checks beforehand.
        StreamReader reader = File.OpenText(sPath + "//" + sName);

        string sLine = reader.ReadLine();
        ArrayList m_aArray = new ArrayList();

        while (sLine != null)
        {
            m_aArray.Add(sLine);
            sLine = reader.ReadLine();
        }
        reader.Close();
        reader.Dispose();


        return m_aArray;
    }


    private void fnDeleteFile(string sPath, string sName)
    {
        File.Delete(sPath + "//" + sName);

    }
}
