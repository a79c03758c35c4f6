/*
 * Holds one level's fixed description, its player progress and a string-keyed metadata bag. The
 * progress setters only move forward: they unlock, complete, raise score or stars, and lower time.
 * Any accepted change marks the level dirty, and completing a level also unlocks the next one
 * through Levels. SaveToPlayerPrefs writes the five progress values under Levels.savePrefix plus
 * id, but only while dirty. LoadFromPlayerPrefs reads them straight into the backing fields and
 * clears dirty only when all five keys were found.
 */
using System.IO.Compression;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.draritec.lib
{
	public class Level
	{
		// ------------------------------------------------------------------------------
		// General properties
		
		public string id { get; set; }
		public int idx { get; set; }
		public int number { get; set;}
		public string title { get; set; }
		public int unlockAhead { get; set; }

		Dictionary<string, object> metadata = new Dictionary<string, object>();
		
		public Level()
		{
			unlockAhead = -1;
		}

		// ------------------------------------------------------------------------------
		// Player progress properties
		
		bool _locked = true;
		public bool locked { 
			get { return _locked; }
			set {
				// Assigning true is ignored, so this property can unlock a level but never lock it
				// again.
				if (value) return;
				
				_locked = value;
				dirty = true;
			}
		}
		
		bool _completed;
		public bool completed { 
			get { return _completed; }
			set {
				if (!value) return;
				
				_completed = value;
				locked = false;
				dirty = true;
				
				// The last level has no successor to unlock; any other level unlocks the one
				// Levels.Next returns.
				if (!isFinalLevel)
					next.locked = false;
			}
		}
		
		int _score;
		public int score { 
			get { return _score; }
			set {
				// Score only rises: with 120 stored, assigning 90 is ignored, while 150 is stored
				// and marks the level dirty.
				if (value <= _score) return;
				
				_score = value;
				dirty = true;
			}
		}
		
		// Number of seconds to complete level
		float _time = float.MaxValue;
		/// <summary>
		/// The backing value starts at float.MaxValue, so the first finish time is always lower and
		/// gets recorded; after that, only faster times replace it.
		/// </summary>
		public float time { 
			get { return _time; }
			set {
				if (value >= _time) return;
				
				_time = value;
				dirty = true;
			}
		}
		
		int _stars;
		public int stars { 
			get { return _stars; }
			set {
				if (value <= _stars) return;
				
				_stars = value;
				dirty = true;
			}
		}
		
		// ------------------------------------------------------------------------------
		// Metadata
		
		/// Utility functions to get next and previous levels from this object
		public Level next { get { return Levels.Next(this); } }
		public Level prev { get { return Levels.Prev(this); } }
		/// <summary>
		/// This compares idx with the last index of Levels.all, so idx must match the level's
		/// position in that list.
		/// </summary>
		public bool isFinalLevel { get { return idx == Levels.all.Count-1 ? true : false; }}
		
		// ------------------------------------------------------------------------------
		// Metadata Methods
		
		public Level SetMeta(string key, string val)
		{
			// Adding and then assigning amounts to insert-or-replace; returning this allows calls
			// to be chained.
			if (!metadata.ContainsKey(key))
				metadata.Add(key, val);
			
			metadata[key] = val;
			
			return this;
		}
		
		public Level SetMeta(string key, int val)
		{
			if (!metadata.ContainsKey(key))
				metadata.Add(key, val);
			
			metadata[key] = val;
			
			return this;
		}
		
		public Level SetMeta(string key, float val)
		{
			if (!metadata.ContainsKey(key))
				metadata.Add(key, val);
			
			metadata[key] = val;
			
			return this;
		}
		
		public Level SetMeta(string key, bool val)
		{
			if (!metadata.ContainsKey(key))
				metadata.Add(key, val);
			
			metadata[key] = val;
			
			return this;
		}
		
		public T GetMeta<T>(string key)
		{
			if (!metadata.ContainsKey(key)) return default(T);
			// The cast throws if the stored type differs, for example reading an int stored with
			// SetMeta(key, int) as float.
			return (T)metadata[key];
		}
		
		// ------------------------------------------------------------------------------
		// Save state
		
		bool dirty = true;
		
		// ------------------------------------------------------------------------------
		// Data methods

		public void SaveToPlayerPrefs()
		{
			SaveToPlayerPrefs(true);
		}
		
		public void SaveToPlayerPrefs(bool saveNow)
		{
			// dirty starts true, so a new level writes all its keys on its first save.
			if (!dirty) return;

			PlayerPrefs.SetInt(Levels.savePrefix+id+"locked", locked ? 1 : 0);
			PlayerPrefs.SetInt(Levels.savePrefix+id+"completed", completed ? 1 : 0);
			PlayerPrefs.SetInt(Levels.savePrefix+id+"score", score);
			PlayerPrefs.SetFloat(Levels.savePrefix+id+"time", time);
			PlayerPrefs.SetInt(Levels.savePrefix+id+"stars", stars);
			
			// With saveNow false the keys are set but not flushed and no event is sent; the caller
			// has to call PlayerPrefs.Save.
			if (saveNow) {
				PlayerPrefs.Save();
				Events.Send("levels_progress_changed");
			}
			
			dirty = false;
		}
		
		public void LoadFromPlayerPrefs()
		{
			bool completeLoad = true;
			
			if (!PlayerPrefs.HasKey(Levels.savePrefix+id+"locked"))
				completeLoad = false;
			else
				_locked = PlayerPrefs.GetInt(Levels.savePrefix+id+"locked") == 1 ? true : false;
			
			if (!PlayerPrefs.HasKey(Levels.savePrefix+id+"completed"))
				completeLoad = false;
			else
				_completed = PlayerPrefs.GetInt(Levels.savePrefix+id+"completed") == 1 ? true : false;
			
			if (!PlayerPrefs.HasKey(Levels.savePrefix+id+"score"))
				completeLoad = false;
			else
				_score = PlayerPrefs.GetInt(Levels.savePrefix+id+"score");
			
			if (!PlayerPrefs.HasKey(Levels.savePrefix+id+"stars"))
				completeLoad = false;
			else
				_stars = PlayerPrefs.GetInt(Levels.savePrefix+id+"stars");
			
			if (!PlayerPrefs.HasKey(Levels.savePrefix+id+"time"))
				completeLoad = false;
			else
				_time = PlayerPrefs.GetFloat(Levels.savePrefix+id+"time");
			
			// If any key is missing, dirty stays as it was, initially true, so the next save
			// writes all five keys.
			if (completeLoad)
				dirty = false;
		}
	}
}
