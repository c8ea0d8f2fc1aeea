	/*
	 * Loads and caches asset bundles through Unity's WWW cache, from a platform folder under
	 * StreamingAssets, with a timeout for stalled downloads. Per-chapter arrays of bundle names
	 * feed PreloadChapter. It caches each missing bundle in turn, advances a loading bar, then
	 * sets either ChapterPreloadOk or ShowLoadRetryDialog on QnGame. The loaders share
	 * QnGlobals.assetLoadingInterrupted: any failure other than "already loaded" sets it, and
	 * while it is set GetAssetBundle and CacheBundle return without loading. GetMovie clears it.
	 * Every method except IsAssetBundleCached is a coroutine and does nothing unless it is started
	 * or yielded from another coroutine.
	 */
	using System.Collections;
	using UnityEngine;
	
	public class QnAssetBundleManager : QnBehaviour
	{
		/// <summary>
		/// The budget counts WAIT steps rather than elapsed time. A stall ends after about 5.0 /
		/// 0.01 = 500 loop passes with no change in progress.
		/// </summary>
		private const float TIMEOUT = 5.0f;
		private const float WAIT = 0.01f;
		/// <summary>
		/// One WaitForSeconds instance, reused by every pass of the GetAssetBundle wait loop.
		/// </summary>
		WaitForSeconds wait = new WaitForSeconds(WAIT);
		
		/// <summary>
		/// Each chapterN array lists the bundle names for chapter N, and PreloadChapter picks one
		/// by number. The names must match files in the platform folder.
		/// </summary>
		public string[] chapter1 = { "ho_search_01", "dialog_items_01", 
			"01_00_castle_map", "01_01_front_of_the_house", "01_03_old_house", "01_04_basement",			
			"characters_officer_c", "characters_mayor_c", "characters_mickey", "characters_mickey_arrested", "characters_mickeysamantha", "characters_samantha",			
			"mg_shooting_mike", "mg_shooting_mike_arrest", "mg_tangram_ch1" };
		
		public string[] chapter2 = { "ho_search_02", "dialog_items_02", 
			"02_00_marina_map", "02_01_street", "02_02_yacht", "02_03_inside_the_yacht", "02_04_prison",
			"characters_officer_c",  "characters_mickey", "characters_journalist", "characters_unknown_hat", "characters_laboratorist",		
			"mg_tangram_ch2", "mg_shooting_unknown" };
		
		public string[] chapter3 = { "ho_search_03", "dialog_items_03", 
			"03_00_hospital_map", "03_01_bank", "03_02_bank2", "03_03_doctors_room", "03_04_hospital_room", "03_05_car",			
			"mg_tangram_ch3", 
			"characters_bank_women", "characters_mayor_c", "characters_laboratorist", 
			"characters_officer_c", "characters_journalist", "characters_samantha", 
			"mg_shooting_samantha", "mg_tangram_ch3_loc1_photo" };
		
		public string[] chapter4 = { "ho_search_04", "dialog_items_04", 
			"04_00_samanthas_house_map", "04_01_the_house", "04_02_living_room_SF", "04_03_sleeping_room_SF", "04_05_workroom_SF", "04_10_operating_room",			
			"mg_tangram_ch4", 
			"characters_officer_c", "characters_journalist", "characters_unknown_hat", 			
			"mg_shooting_intruder", "mg_tangram_ch4_loc5_mayor" };
		
		public string[] chapter5 = { "ho_search_05", "dialog_items_05", "dialog_additional_05", 
			"05_00_reporters_story_map", "05_01_living_room", "05_02_workroom", "05_03_reporters_house", "05_04_reporters_living_room", "05_05_basement_RH", "05_06_hospital_storage",
			"characters_journalist_arrested",			
			"mg_tangram_ch5_loc1_letter", "mg_shooting_journalist" };

		public string[] chapter6 = { "ho_search_06", "dialog_items_06", 			
			"06_00_brothers_white", "06_01_mr_whites_home", "06_02_brothers_house", "06_03_brothers_house_LR", "06_04_botanical_garden", "06_05_brothers_inventory", 
			"characters_brother", "characters_mr_white", "characters_doctor",			 
			"mg_tangram_ch6_loc1_letter", "mg_shooting_brother" };

		public string[] chapter7 = { "ho_search_07", "dialog_items_07", 
			"07_00_robert_white", "07_01_old_road", "07_02_hospital", "07_03_betting_house", "07_04_it_expert", "07_05_mr_whites_office", 
			"characters_boss", "characters_it_guy",			
			"mg_tangram_ch7_loc5_map" };

		public string[] chapter8 = { "ho_search_08", "dialog_items_08", 
			"08_00_murder_investigation", "08_01_hospital_room_s2", "08_02_hospital_room_ho", "08_03_bank_s2", "08_04_police_bloomfield", "08_05_file_room",
			"characters_phone",			
			"mg_tangram_ch8_loc1_letter", "mg_pile_search_03" };

		public string[] chapter9 = { "ho_search_09", "09_00_brothers_smith", "09_01_police_bloomfield_hall", "09_02_mr_sunders_house", "09_03_mr_sunders_lr", "09_04_police_station",
			"characters_sunders",			
			"mg_pile_search_02" };

		public string[] chapter10 = { "ho_search_10", "10_00_doctors_story", "10_01_reception", "10_02_doctors_office", "10_03_doctors_kitchen", "10_04_mr_whites_yard", "10_05_mr_whites_house",
			"mg_pile_search_04", "mg_tangram_ch10_loc3_letter", "mg_shooting_doctor", 
			"characters_secretary" };

		public string[] chapter11 = { "ho_search_11", "11_00_burned_body", "11_01_crime_scene_s3", "11_02_gas_station_s3", "11_03_doctors_room_s3", "11_04_doctors_office_s3", "11_05_back_alley_s3",
			"mg_pile_search_05", "mg_tangram_ch10_loc3_letter", "mg_shooting_unknown_bodyguard", 
			"characters_laboratorist",			"characters_nurse_s3",			"characters_trgovac_s3" };

		public string[] chapter12 = { "ho_search_12", "12_00_stars_cafe", "12_01_stars_outside_s3", "12_02_stars_inside_s3", "12_03_docks_s3", "12_04_mysterio_street_s3", "12_05_mysterio_yard_s3",
			"mg_shooting_rick", 
			"characters_bodyguard_s3", "characters_misterio_s3", "characters_rick_s3", "characters_bodyguard_twin_s3" };

		public string[] chapter13 = { "ho_search_13", "13_00_blueprints_s3", "13_01_front_door_s3", "13_02_hallway_s3", "13_03_room_s3", "13_04_bathroom_s3", "13_05_restaurant_s3",
			"mg_shooting_bodyguard", "mg_tangram_ch3_loc3_letter", "mg_pile_search_06" };

		public string[] chapter14 = { "ho_search_14", "14_00_beach", "14_01_hotel_room_s3", "14_02_street_s3", "14_03_docks2_s3", "14_04_cave1_s3", "14_05_cave2_s3",
			"mg_shooting_bodyguard_twin", "mg_shooting_twin_mysterio" };

		public string[] chapter15 = { "ho_search_15", "15_00_port", "15_01_mysterio_street_night_s3", "15_02_house_entrance_s3", "15_03_police_s3", "15_04_ship1_s3", "15_05_ship2_s3",
			"mg_shooting_mysterio", "mg_pile_search_07" };

		public string[] chapter16 = { "ho_search_16", "16_00_aphotecary_s4", "16_01_hallway", "16_02_gas_station_s4", "16_03_aphotecary", "16_04_bar", "16_05_car_s4",
			"mg_pile_search_09" };	
		
		public string[] chapter17 = { "ho_search_17", "17_00_city", "17_01_file_room_s4", "17_02_clinic_art_medico", "17_03_bar_inside_s4", "17_04_jos_house", "17_06_abandoned_house",
			"mg_pile_search_08", 
			"characters_receptionist_brother_s4", "characters_doctor_rogers_s4", "characters_ex_husband_s4", "characters_joo_s4" };

		public string[] chapter18 = { "ho_search_18", "18_00_wall", "18_01_art_medico_s4", "18_02_storage_s4", "18_03_library_s4", "18_04_social_old_s4", "18_05_yard_s4",
			"mg_shooting_receptionist_s4",  "mg_tangram_ch18_loc3_letter", 
			"characters_library_worker_s4", "characters_social_worker_s4" };		

		public string[] chapter19 = { "ho_search_19", "19_00_table", "19_01_house_mcgarthee_s4", "19_02_brothers_apartment_s4", "19_03_psychiatric_hospital", "19_04_social_work_centre", "19_05_secret_room_s4",
			"mg_shooting_thomas_s4",  "mg_tangram_ch19_loc2_photo", 
			"characters_mr_garthy_s4", "characters_mrs_garthy_s4", "characters_director_s4", "characters_psycho_s4", "characters_thomas_s4" };			

		public string[] chapter20 = { "ho_search_20", "20_00_house_s4", "20_01_living_room_s4", "20_02_forest_cottage_s4", "20_03_hostel_womans_bungalow_s4", "20_04_dungeon_room", "20_05_judical_archive",
			"mg_shooting_garthy", "mg_shooting_msgarthy", "mg_tangram_ch20_loc3_kids",			
			"characters_mr_garthy_s4", "characters_mrs_garthy_s4", "characters_kid_s4" }; 
		
		/// <summary>
		/// Passes the loaded bundle to the callback only when one was obtained. On an error, a
		/// stall timeout or a set interrupted flag, the callback never runs, so callers must not
		/// wait on it alone. The version must match the one used when caching.
		/// </summary>
		public IEnumerator GetAssetBundle(string bundle, System.Action<AssetBundle> callback, int version = 3)
		{
			if (!TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted)
			{
				// The cache must be ready before LoadFromCacheOrDownload is called, so this waits
				// one frame at a time.
				while (!Caching.ready) 
				{
					yield return null;
				}
			
				string fullPath = string.Empty;
			
				// Only the Windows editor, Windows player and OSX player get a path; on any other
				// platform fullPath stays empty.
				if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					fullPath = "file:///" + Application.streamingAssetsPath
						+ "/StandaloneWindows/" + bundle;
				}
				else if (Application.platform == RuntimePlatform.OSXPlayer)
				{
					fullPath = "file:///" + Application.streamingAssetsPath
						+ "/StandaloneOSXUniversal/" + bundle;
				}
				// The WWW is disposed when this block ends, which comes after the callback and one
				// further frame.
				using (WWW www = WWW.LoadFromCacheOrDownload(fullPath, version))
				{
					float timeout = 0;
					float oldProgress = 0;
				
					// Loops until the download is done and its progress has stopped changing, or
					// until the stall budget runs out. Any change in progress resets the counter.
					// For example, progress stuck at 0.4 adds 0.01 per pass and exits after about
					// 500 passes of 0.01 s each. A timeout exit reports no error by itself.
					while ((!www.isDone || www.progress != oldProgress) && timeout <= TIMEOUT)
					{
						timeout += WAIT;
					
						if (oldProgress != www.progress) timeout = 0.0f;
					
						oldProgress = www.progress;
						yield return wait;
					}
					if (www.error != null)
					{
						Debug.LogError("interrupted GetAssetBundle: " + bundle);
						Debug.LogError("Tried to load GetAssetBundle from: " + fullPath);
						Debug.LogError("Error: " + www.error);
						// Errors mentioning "already loaded" are logged but leave the flag clear.
						// Any other error sets it, which stops later loads and makes
						// PreloadChapter ask for a retry.
						if (!www.error.Contains("already loaded")) TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted = true;
					}

					// After an error or a timeout the bundle can be null, and the method then ends
					// without calling back.
					if (www.assetBundle != null)
					{
						callback(www.assetBundle);
						yield return null;
					}
				}
			}
		}	
		
		//	=============================Movies
		public IEnumerator GetMovie(string movie, System.Action<AssetBundle> callback, int version = 3)
		{
			TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted = false;
			yield break;
		}
		
		/// <summary>
		/// Builds the same path as the loaders, so the cache lookup matches what they stored;
		/// version must equal the one used to cache. Platforms other than the three listed check an
		/// empty path.
		/// </summary>
		public bool IsAssetBundleCached(string bundleName, int version)
		{
			string fullPath = string.Empty;

			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				fullPath = "file:///" + Application.streamingAssetsPath
					+ "/StandaloneWindows/" + bundleName;
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				fullPath = "file:///" + Application.streamingAssetsPath
					+ "/StandaloneWindows/" + bundleName;
			}
			else if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				fullPath = "file:///" + Application.streamingAssetsPath
					+ "/StandaloneOSXUniversal/" + bundleName;
			}
			return Caching.IsVersionCached(fullPath, version);		
		}
		
		/// <summary>
		/// Downloads a bundle into the cache and then unloads it, so only the cached copy stays.
		/// Unlike GetAssetBundle, its wait loop yields single frames while still adding WAIT. The
		/// stall budget is therefore about 500 frames, roughly 8 s at 60 fps.
		/// </summary>
		public IEnumerator CacheBundle(string bundleName, int version)
		{
			if (!TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted){
				while (!Caching.ready) 
				{
					yield return null;
				}

				string fullPath = string.Empty;

				if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					fullPath = "file:///" + Application.streamingAssetsPath
						+ "/StandaloneWindows/" + bundleName;
				}
				else if (Application.platform == RuntimePlatform.OSXPlayer)
				{
					fullPath = "file:///" + Application.streamingAssetsPath
						+ "/StandaloneOSXUniversal/" + bundleName;
				}
				using (WWW www = WWW.LoadFromCacheOrDownload(fullPath, version))
				{
					float timeout = 0;
					float oldProgress = 0;

					while ((!www.isDone || www.progress != oldProgress) && timeout <= TIMEOUT)
					{
						timeout += WAIT;

						if (oldProgress != www.progress) timeout = 0.0f;

						oldProgress = www.progress;
						yield return null;
					}

					if (www.error != null)
					{
						Debug.LogError("interrupted Cache bundle: " + bundleName);
						Debug.LogError("Tried to load Cache bundle from: " + fullPath);
						if (!www.error.Contains("already loaded")) TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted = true;
					}
					// This log runs whether or not a bundle was obtained.
					Debug.Log("www.assetBundle: " + www.assetBundle);
					if (www.assetBundle != null){
						// Unload(true) also destroys objects loaded from the bundle; none are
						// loaded here, so this just releases the bundle and the cache entry
						// remains.
						www.assetBundle.Unload(true);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Clears ChapterPreloadOk first, so any wait on it blocks until this run ends. A chapter
		/// outside 1 to 20 leaves ch null, and ch.Length then throws NullReferenceException.
		/// </summary>
		public IEnumerator PreloadChapter(int chapter, int version = 3)
		{
			TGlobalSingleton<QnGame>.Instance.ChapterPreloadOk = false;
			string[] ch = null;
			
			if (chapter == 1) ch = chapter1;
			if (chapter == 2) ch = chapter2;
			if (chapter == 3) ch = chapter3;
			if (chapter == 4) ch = chapter4;
			if (chapter == 5) ch = chapter5;
			if (chapter == 6) ch = chapter6;
			if (chapter == 7) ch = chapter7;
			if (chapter == 8) ch = chapter8;
			if (chapter == 9) ch = chapter9;
			if (chapter == 10) ch = chapter10;
			if (chapter == 11) ch = chapter11;
			if (chapter == 12) ch = chapter12;
			if (chapter == 13) ch = chapter13;
			if (chapter == 14) ch = chapter14;
			if (chapter == 15) ch = chapter15;
			if (chapter == 16) ch = chapter16;
			if (chapter == 17) ch = chapter17;
			if (chapter == 18) ch = chapter18;
			if (chapter == 19) ch = chapter19;
			if (chapter == 20) ch = chapter20;			
			
			// Bundles are handled one at a time in list order, and each cache miss waits for
			// CacheBundle to finish. Bundles already cached skip the download but still advance
			// the bar.
			for (int i=0; i<ch.Length; i++)
			{
				if (!IsAssetBundleCached(ch[i], version))
				{	
					// The loading bar is shown only on a cache miss while the game reports that it
					// is loading.
					if (TGlobalSingleton<QnGame>.Instance.IsLoading()) TPlainSingleton<QnHudController>.Instance._loadingBar.Show(1.0f);
					yield return CacheBundle(ch[i], version);
				}
				// One progress tick per bundle, plus one more after the loop. It goes to the
				// current scene script by message if one exists, otherwise to the HUD with
				// ch.Length + 1. Chapter 1 has 15 names, so it gets 16 ticks, each passing 16.
				if (TGlobalSingleton<QnGame>.Instance.CurrentSceneScript) TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("UpdateAssetLoadingBar");
				else TPlainSingleton<QnHudController>.Instance.UpdateLoadingBar(ch.Length + 1);
			}
			if (TGlobalSingleton<QnGame>.Instance.CurrentSceneScript) TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("UpdateAssetLoadingBar");
			else TPlainSingleton<QnHudController>.Instance.UpdateLoadingBar(ch.Length + 1);
			
			// The flag is not reset here. A failure flagged before this call, or any failure
			// during it, ends in the retry dialog. Once the flag is set, CacheBundle skips the
			// remaining bundles.
			if (!TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted) TGlobalSingleton<QnGame>.Instance.ChapterPreloadOk = true;
			else TGlobalSingleton<QnGame>.Instance.ShowLoadRetryDialog = true;
		}
	}
