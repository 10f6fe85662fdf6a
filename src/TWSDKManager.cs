/*
 * Keeps the list of downloadable pictures described by a JSON config and decides which pictures
 * must be fetched. checkUpdates parses the locally stored config and the server's config and
 * compares entries by reurl and ver. It then stores the server list and returns the URLs to
 * download. The lookups resolve textures through AssetBundleHelper. A single lazily created
 * instance holds the list, so checkUpdates has to run before getPicById.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图片的管理
/// </summary>
public class PicLoadManager
{
    private static PicLoadManager m_instance;

    /// <summary>
    /// Server entries from the last checkUpdates call; null before that, with null slots wherever a
    /// config element was not an object.
    /// </summary>
    private TWPicItem[] m_picList;

    /// <summary>
    /// picList长度
    /// </summary>
    public int picListLength
    {
        get
        {
            if (m_picList == null)
            {
                return 0;
            }
            return m_picList.Length;
        }
    }

    private PicLoadManager()
    {

    }


    /// <summary>
    /// Creates the shared instance on the first call and returns the same object afterwards.
    /// </summary>
    public static PicLoadManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = new PicLoadManager();
        }
        return m_instance;
    }

    /// <summary>
    /// 使用Id来獲取Tex
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Texture2D getPicById(int id)
    {
        TWPicItem picItem = null;
        // Linear scan that returns the first entry with a matching id, or null if none matches; it
        // throws while m_picList is still null, before checkUpdates has run.
        for (int i = 0; i < m_picList.Length; i++)
        {
            picItem = m_picList[i];
            if (picItem != null && picItem.id == id)
            {
                return AssetBundleHelper.getPicAsset(picItem.reurl);
            }
        }
        return null;
    }

    /// <summary>
    /// 使用路径来獲取Tex
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public Texture2D getPicByReurl(string url)
    {
        return AssetBundleHelper.getPicAsset(url);
    }

    /// <summary>
    /// 获取待更新图片
    /// </summary>
    /// <param name="reurl"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    public List<string> checkUpdates(string reurl, string content)
    {
        // The local config is optional; when no stored text is found, every server entry counts as
        // new.
        string str = AssetBundleHelper.getTxtAsset(reurl);
        TWPicItem[] nativeItems = null;
        if (str != null)
        {
            nativeItems = this.parsePicLoadCfg(str);
        }
        TWPicItem[] serverItems = this.parsePicLoadCfg(content);
        List<string> needUpdates = new List<string>();
        TWPicItem mServerItem = null;
        TWPicItem mNativeItem = null;
        for (int i = 0; i < serverItems.Length; i++)
        {
            mServerItem = serverItems[i];
            if (mServerItem == null)
                continue;
            // Defaults to needing an update, and only a local entry with the same reurl and an
            // equal ver clears it. Example: server {reurl a, ver 2} against local {reurl a, ver 1}
            // is queued, against ver 2 it is skipped, and an unknown reurl b is queued.
            mServerItem.needUpdate = true;
            if (nativeItems != null)
            {
                for (int j = 0; j < nativeItems.Length; j++)
                {
                    mNativeItem = nativeItems[j];
                    if (mNativeItem != null && mServerItem.reurl == mNativeItem.reurl)
                    {
                        if (mServerItem.ver != mNativeItem.ver)
                        {
                            mServerItem.needUpdate = true;
                        }
                        else
                        {
                            mServerItem.needUpdate = false;
                        }
                        // Stops at the first local entry with the same reurl, so later duplicates
                        // are never compared.
                        break;
                    }
                }
            }

            if (mServerItem.needUpdate)
            {
                // Each queued entry adds its url and then its reurl, so the list holds twice as
                // many strings as there are pictures to update.
                needUpdates.Add(mServerItem.url);
                needUpdates.Add(mServerItem.reurl);
            }
        }
        // Replaced whether or not any download is needed, so later lookups follow the server list.
        this.m_picList = serverItems;
        return needUpdates;
    }

    private TWPicItem[] parsePicLoadCfg(string content)
    {
        // If the decoded value is not an ArrayList, list is null and Count throws. Elements that
        // are not objects leave null slots at their index. A missing id, url, reurl or ver key
        // throws on ToString, and a non-numeric id throws in int.Parse.
        var list = React.JsonSerializer.Decode(content) as ArrayList;
        int length = list.Count;
        Hashtable ht = null;
        TWPicItem mItem = null;
        TWPicItem[] picList = new TWPicItem[length];
        for (int i = 0; i < length; i++)
        {
            ht = list[i] as Hashtable;
            if (ht != null)
            {
                mItem = new TWPicItem();
                mItem.id = int.Parse(ht["id"].ToString());
                mItem.url = ht["url"].ToString();
                mItem.reurl = ht["reurl"].ToString();
                mItem.ver = ht["ver"].ToString();
                picList[i] = mItem;
            }
        }
        return picList;
    }
}


class TWPicItem
{
    public int id;
    public string url;
    public string reurl;
    public string ver;
    public bool needUpdate;
}
