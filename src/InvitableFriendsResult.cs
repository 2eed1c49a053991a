/*
 * Serializable data classes that mirror a JSON response listing invitable friends. The root holds
 * the data list of friends and a paging block. Each friend has an id, a name and a picture, and
 * the picture nests a PictureData with a silhouette flag and an image url. Paging carries a next
 * string and before/after cursors. Every getter and setter reads or writes its public field
 * directly, with no checks or copies.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Marked Serializable with public fields, so a field-name serializer such as Unity's JsonUtility
/// can fill the whole tree from matching JSON keys.
/// </summary>
[Serializable]
public class InvitableFriendsResult
{
		/// <summary>
		/// One entry per friend, null until it is set or deserialized.
		/// </summary>
		public List<InviteableFriend> data;
		/// <summary>
		/// Paging details stored as received; nothing in these classes follows them.
		/// </summary>
		public Paging paging;
	
		public void setData (List<InviteableFriend> data) 
		{
				this.data = data;
		}
	
		public List<InviteableFriend> getData () 
		{
				return data;
		}
	
		public void setPaging (Paging paging) 
		{
				this.paging = paging;
		}
	
		public Paging getPaging () 
		{
				return paging;
		}
	
		/// <summary>
		/// One friend entry: the id and name strings plus a nested Picture.
		/// </summary>
		[Serializable]
		public class InviteableFriend 
		{
				public String id;
				public String name;
				public Picture picture;
		
				public void setId (String id) 
				{
						this.id = id;
				}
		
				public String getId () 
				{
						return id;
				}
		
				public void setName(String name) 
				{
						this.name = name;
				}
		
				public String getName () 
				{
						return name;
				}
		
				public void setPicture (Picture picture) 
				{
						this.picture = picture;
				}
		
				public Picture getPicture () 
				{
						return picture;
				}
		}
	
		/// <summary>
		/// Adds one more nesting level, data, between a friend and its image fields, so the image
		/// url is reached as picture.data.url.
		/// </summary>
		[Serializable]
		public class Picture 
		{
				public PictureData data;
		
				public void setData (PictureData data) 
				{
						this.data = data;
				}
		
				public PictureData getData () 
				{
						return data;
				}
		}
	
		/// <summary>
		/// The field names, underscore included, are the keys a field-name serializer matches.
		/// </summary>
		[Serializable]
		public class PictureData 
		{
				public Boolean is_silhouette;
				public String url;
		
				public void setIs_silhouette (Boolean is_silhouette) 
				{
						this.is_silhouette = is_silhouette;
				}
		
				public Boolean getIs_silhouette () 
				{
						return is_silhouette;
				}
		
				public void setUrl (String url) 
				{
						this.url = url;
				}
		
				public String getUrl () 
				{
						return url;
				}
		}
	
		/// <summary>
		/// Holds the next string and a Cursors object exactly as given.
		/// </summary>
		[Serializable]
		public class Paging 
		{
				public String next;
				public Cursors cursors;
		
				public void setNext (String next) 
				{
						this.next = next;
				}
		
				public String getNext () 
				{
						return next;
				}
		
				public void setCursors (Cursors cursors) 
				{
						this.cursors = cursors;
				}
		
				public Cursors getCursors () 
				{
						return cursors;
				}
		}
	
		/// <summary>
		/// The before and after cursor strings.
		/// </summary>
		[Serializable]
		public class Cursors 
		{
				public String before;
				public String after;
		
				public void setBefore (String before) 
				{
						this.before = before;
				}
		
				public String getBefore () 
				{
						return before;
				}
		
				public void setAfter (String after) 
				{
						this.after = after;
				}
		
				public String getAfter () 
				{
						return after;
				}
		}
}
