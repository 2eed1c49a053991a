using UnityEngine;
using System;
using ZKWCryptoPlayerPrefs;

/// <summary>
/// Friend rank manager.管理朋友的競爭排行
/// </summary>
public class FriendRankManager : NetBase
{
	/// <summary>
	/// The rank info. 排行資料
	/// </summary>
	private FriendRankData.FriendRankInfo rankInfo;
	
	/// <summary>
	/// The instance.靜態實例
	/// </summary>
	public static FriendRankManager instance;
	
	
	/// <summary>
	/// 建構子
	/// </summary>
	public FriendRankManager()
	{
		// Each construction overwrites the static instance, so callers always reach the most
		// recently created manager.
		instance = this;
	}

	/// <summary>
	/// 讀取資料
	/// </summary>
	/// <param name="onLoadFinished">On load finished. 讀取完畢後的callback動作</param>
	public void loadData(Action onLoadFinished)
	{
		// The callback is stored before the request starts because finishLoad reads it when the
		// response arrives.
		this.onLoadFinished = onLoadFinished;
		
		String uid = CPlayerPrefs.GetString("facebook_uid", String.Empty);
		// With no stored uid, no request is sent, but the callback still runs so the caller is
		// never left waiting.
		if (uid != String.Empty)
		{
			String url = NetManager.SERVER + "friendsrank?userId=" + uid;
			base.loadData(url);
		} 
		else 
		{
			if (onLoadFinished != null) 
			{
				onLoadFinished();
			}
		}
	}
	
	
	//解析朋友排行資料
	override protected void finishLoad (int result, string errorCode, string content = "") 
	{
		Debug.Log("friend rank: " + content);
		
		if (result == NetBase.SUCCESS) 
		{
			FriendRankData fdata = JsonUtility.FromJson<FriendRankData>(content);
			// rankInfo is only replaced when the payload has a non-empty rank list and a "me"
			// entry. Otherwise the earlier data is kept.
			if (fdata != null && fdata.data != null && fdata.data.rankList != null && fdata.data.me != null && fdata.data.rankList.Count > 0) 
			{
				rankInfo = fdata.data;
			}
			// The callback fires whether parsing produced data or not, so callers should check
			// isDataLoadSuccess.
			if (onLoadFinished != null) 
			{
				onLoadFinished();
			}
		} 
		else 
		{
			if (onLoadFinished != null) 
			{
				onLoadFinished();
			}
		}
	}


	/// <summary>
	/// Determines whether this data load success.
	/// 是否讀取成功
	/// </summary>
	/// <returns><c>true</c> if this instance is data load success; otherwise, <c>false</c>.</returns>
	public Boolean isDataLoadSuccess()
	{
		return rankInfo != null && rankInfo.rankList != null;
	}
	
	
	/// <summary>
	/// Gets the friend rank item.根據排序名次取得朋友資訊物件
	/// </summary>
	/// <returns>The friend rank item.</returns>
	/// <param name="index">Index.</param>
	public FriendRankData.FriendRankItem getFriendRankItem(Int32 index)
	{
		// An index at or past the end returns null instead of throwing.
		if (rankInfo != null && rankInfo.rankList != null && rankInfo.rankList.Count > index) 
		{
			return rankInfo.rankList[index];
		} 
		return null;
	}
	
	
	/// <summary>
	/// Gets the top pecent.取得全世界前幾％
	/// </summary>
	/// <returns>The top pecent.</returns>
	public String getTopPecent()
	{
		if (rankInfo != null && rankInfo.me != null) 
		{
			// Example: me.num 3 with total 40 gives 3 / 40 * 100 = 7.5, which truncates to "7%".
			return String.Empty + (Int32)(rankInfo.me.num * 1f / rankInfo.total * 100f) + "%";
		}
		return String.Empty;
	}
	
	
	/// <summary>
	/// Gets the item count.取得排行榜列數
	/// </summary>
	/// <returns>The item count.</returns>
	public Int32 getItemCount()
	{
		if (rankInfo != null && rankInfo.rankList != null) 
		{
			return rankInfo.rankList.Count;
		}
		return 0;
	}
	
	
	/// <summary>
	/// Gets the total rank num.取得自己的排行名次
	/// </summary>
	/// <returns>The total rank num.</returns>
	public Int32 getMeRankNum()
	{
		if (rankInfo != null && rankInfo.me != null) 
		{
			return rankInfo.me.num;
		}
		// -1 means there is no rank data for the player.
		return -1;
	}
}
