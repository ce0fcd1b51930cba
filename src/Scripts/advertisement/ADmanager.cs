/*
 * Manages more-games and banner ads for the UI: it downloads their images, caches them on disk and
 * returns the lists. Type 0 means more-games and type 1 banners; each type has a server list and a
 * local list. Start makes the instance reachable via SceneLoader.ad_mgr, loads the cached lists
 * from text files, and after one second requests the ad info. The reply fills the server lists and
 * starts a chain: downloadFile requests one missing image, and each image reply saves it and calls
 * downloadFile again. When more-games finish, banners start, and saveUpdate rewrites each type's
 * list file. Lists and files use fields separated by a backtick and a space.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TGL.Advertisement
{
	public class ADmanager : MonoBehaviour {

        // 광고 타입
        public const int MoreGame = 0;
        /// <summary>
        /// These values index the list arrays and version_file_path; GetADList accepts only these
        /// two.
        /// </summary>
        public const int Banner = 1;

	    // 서버 요청 관리
        enum REQUEST
        {
            GET_MOREGAMES_INFO = 0,
            DOWNLOAD_MOREGAME = 1,
            DOWNLOAD_BANNER = 2
        }

        // 광고 아이템 리스트
        List<ADdata>[] server_game_list;
        /// <summary>
        /// Local lists are loaded from the cached files and grow as images download. GetADList
        /// falls back to them while the server list of that type is empty.
        /// </summary>
        List<ADdata>[] local_game_list;

        // 이미지 다운로드 시도 횟수
        int download_trial;

        // 광고 목록 파일 저장 경로.
        string[] version_file_path;

        const int GameID = 0;
        const int MaxGameNum = 100;
        private int index;
        /// <summary>
        /// count is shared by all instances and only grows. Only the first instance ever created
        /// gets index 0 and survives scene loads; any later copy destroys itself in Awake.
        /// </summary>
        private static int count = 0;

        // 초기화
        void Awake()
        {
            index = count;
            count++;

            if(index==0)
                DontDestroyOnLoad(gameObject);
            else
                Destroy(gameObject);
        }


	    IEnumerator Start () {
	        // Makes this instance reachable to the UI scripts through SceneLoader.ad_mgr.
	        SceneLoader.ad_mgr = this;

            server_game_list = new List<ADdata>[2];
            local_game_list = new List<ADdata>[2];
            for (int i = 0; i < 2; i++)
            {
                server_game_list[i] = new List<ADdata>();
                local_game_list[i] = new List<ADdata>();
            }

            version_file_path = new string[2];
            version_file_path[0] = Application.persistentDataPath + "/moregames.txt";
            version_file_path[1] = Application.persistentDataPath + "/banners.txt";

            // 이전 데이터 존재한다면 삭제
            if (PlayerPrefs.GetInt("TestDelete", 0) != 5)
            {
                // Runs once per install: unless TestDelete already equals 5, both cached list
                // files are deleted and the flag is set.
                File.Delete(version_file_path[0]);
                File.Delete(version_file_path[1]);

                PlayerPrefs.SetInt("TestDelete", 5);
            }

            // 로컬에서 보유중인 모어게임 정보 확인.
            readLocalVersion();

            // 약간의 딜레이
            yield return new WaitForSeconds(1f);

            // 모어게임 정보 확인.
            RequestToServer("get_ad_info.php", string.Empty, REQUEST.GET_MOREGAMES_INFO);
	    }

        // 광고리스트 반환. 서버에 정보가 없을 때는 로컬 리스트 반환.
        public List<ADdata> GetADList(int type)
        {
            // Any type other than 0 or 1 returns null. The list returned is the live one, so the
            // UI scripts copy it.
            if (type < 0 || type > 1)
                return null;

            // An empty server list, as before the info reply arrives or when nothing was offered,
            // falls back to the cached list.
            if (server_game_list[type].Count == 0)
                return local_game_list[type];

            return server_game_list[type];
        }

        // 저장 경로 반환. persistentDataPath 밖을 가리키면 null 반환
        private static string GetLocalFilePath(string file_name)
        {
            // A null or empty file name never maps to a path.
            if (string.IsNullOrEmpty(file_name))
                return null;

            try
            {
                string basePath = Path.GetFullPath(Application.persistentDataPath);
                string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
                // Example: with a base of /data, a.png resolves to /data/a.png and is accepted,
                // while ../a.png resolves to /a.png and is rejected. Ending the prefix with a
                // separator also rejects a sibling path such as /data2/a.png.
                string fullPath = Path.GetFullPath(Path.Combine(basePath, file_name));
                if (!fullPath.StartsWith(prefix, System.StringComparison.Ordinal))
                    return null;
                return fullPath;
            }
            catch (System.Exception)
            {
                // Invalid characters and other path errors also give null.
                return null;
            }
        }

        // sprite 반환. 파일이 존재하지 않을 때 null 반환
        public Sprite CreateSprite(string file_name)
        {
            string path = GetLocalFilePath(file_name);
            if (path == null || !File.Exists(path))
                return null;

            Sprite Image = null;

            try
            {
				byte[] textData = File.ReadAllBytes(path);
                Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
                // LoadImage replaces the 2x2 placeholder size. Images that fail to decode, or are
                // under 32 pixels on either side, are deleted so later calls treat them as
                // missing.
                if (tex.LoadImage(textData) && tex.width >= 32 && tex.height >= 32)
			        Image = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                else
                    File.Delete(path);
		    }
            catch (System.Exception e)
            {
                Debug.Log("error - " + e.ToString());
            }

            return Image;
        }

        void readLocalVersion()
        {
            // The file holds a count, then for each entry: app_id, file name, a new flag
            // (more-games only), Android link and iOS link.
            for (int i = 0; i < 2; i++)
            {
                if (File.Exists(version_file_path[i]))
                {
                    try
                    {
                        local_game_list[i].Clear();

                        string loaded_data = File.ReadAllText(version_file_path[i]);
                        string[] parse_data_value = System.Text.RegularExpressions.Regex.Split(loaded_data, "` ");

                        int idx = 0;
                        // This local count hides the static field of the same name inside this
                        // method.
                        int count = int.Parse(parse_data_value[idx++]);

                        for (int j = 0; j < count; j++)
                        {
                            ADdata ad = new ADdata();

                            ad.app_id = int.Parse(parse_data_value[idx++]);
                            ad.file_name = parse_data_value[idx++];

                            if(i==0)
                            {
                                ad.is_new = (int.Parse(parse_data_value[idx++]) > 0) ? true : false;
                            }

                            ad.android_url = parse_data_value[idx++];
                            ad.ios_url = parse_data_value[idx++];

                            local_game_list[i].Add(ad);

                        }

                    }
                    catch (System.Exception e)
                    {
                        // A malformed file is only logged; entries added before the failure stay
                        // in the list.
                        Debug.Log("error - " + e.ToString());
                    }
                }
            }
        }

        // 이미지 다운로드.
        bool downloadFile(int type)
        {
            // download_trial counts the requests issued for this type and caps them at the number
            // of server entries. Example: with 3 entries and none cached, calls request entries 0,
            // 1 and 2. The fourth call finds the trial count at 3 and saves the list.
            if (download_trial >= server_game_list[type].Count)
            {
                //  모두 다운 완료. 정보 업데이트.
                saveUpdate(type);
                return true;
            }

            bool download_finished = true;

            for (int i = 0; i < server_game_list[type].Count; i++)
            {
                bool is_exist = false;

                for (int j = 0; j < local_game_list[type].Count; j++)
                {
                    // An entry counts as cached only when both its app_id and its file name match
                    // a local entry, so a new file name for the same app is downloaded again.
                    if (server_game_list[type][i].app_id == local_game_list[type][j].app_id
                        && server_game_list[type][i].file_name.Equals(local_game_list[type][j].file_name))
                    {
                        is_exist = true;
                        break;
                    }
                }

                if (!is_exist)
                {
                    download_finished = false;
                    download_trial++;

                    REQUEST request_idx;
                    if (type == 0)
                    {
                        request_idx = REQUEST.DOWNLOAD_MOREGAME;
                    }
                    else
                    {
                        request_idx = REQUEST.DOWNLOAD_BANNER;
                    }

                    // tag carries the server-list index so the image reply can find its entry.
                    // Only one download starts per call; the next begins from the reply handler.
                    RequestToServer(server_game_list[type][i].file_name, string.Empty, request_idx, i);
                    break;
                }
            }

            if (download_finished)
            {
                //  모두 다운 완료. 정보 업데이트.
                saveUpdate(type);
                return true;
            }

            return false;
        }

        void saveDownloadFile(Texture2D tex, string file_name)
        {
            // Images are always written as PNG under the entry's file name. The texture is
            // destroyed here, so it must not be used afterwards.
            byte[] imageBytes = tex.EncodeToPNG();
            Destroy(tex);

            string path = GetLocalFilePath(file_name);
            if (path == null)
                return;

            File.WriteAllBytes(path, imageBytes);
        }

        void saveUpdate(int type)
        {
            // With no server entries, the cached file is left unchanged.
            if (server_game_list[type].Count <= 0)
                return;

            StringBuilder revised_list = new StringBuilder();

            // Walks backwards so RemoveAt does not shift unvisited entries; entries whose image is
            // not on disk are dropped from the server list itself.
            for (int i = server_game_list[type].Count - 1; i >= 0; i--)
            {
                string path = GetLocalFilePath(server_game_list[type][i].file_name);
                if (path == null || !File.Exists(path))
                    server_game_list[type].RemoveAt(i);
            }


            // Writes the same layout that readLocalVersion parses, including the new flag only for
            // more-games.
            revised_list.Append(server_game_list[type].Count.ToString() );

            for (int k = 0; k < server_game_list[type].Count; k++)
            {
                revised_list.Append("` ");
                revised_list.Append(server_game_list[type][k].app_id.ToString()  );
                revised_list.Append("` ");
                revised_list.Append(server_game_list[type][k].file_name);


                if(type == 0)
                {
                    if (server_game_list[type][k].is_new)
                    {
                        revised_list.Append("` 1");
                    }
                    else
                    {
                        revised_list.Append("` 0");
                    }
                }

                revised_list.Append("` ");
                revised_list.Append(server_game_list[type][k].android_url);
                revised_list.Append("` ");
                revised_list.Append(server_game_list[type][k].ios_url);
            }
           
            //버젼 파일을 다시 업데이트 해준다.
            File.WriteAllText(version_file_path[type], revised_list.ToString());
        }

        void ResponseFromServer(string content, REQUEST request_idx)
        {
            if (request_idx == REQUEST.GET_MOREGAMES_INFO)
            {
                int idx = 0;

                string[] parse_result = System.Text.RegularExpressions.Regex.Split(content, "` ");
                // The reply must end with get_ad_info_ok; otherwise both server lists keep their
                // earlier contents.
                string cmd = parse_result[parse_result.Length - 1];

                if (cmd.Equals("get_ad_info_ok"))
                {
                    server_game_list[0].Clear();
                    server_game_list[1].Clear();

                    // 모어 게임.
                    int total_count = int.Parse(parse_result[idx++]);

                    for (int i = 0; i < total_count; i++ )
                    {
                        ADdata ad = new ADdata();

                        ad.app_id = int.Parse(parse_result[idx++]);
                        ad.file_name = parse_result[idx++];
                        ad.is_new = (int.Parse(parse_result[idx++]) > 0) ? true : false;
                        ad.android_url = parse_result[idx++];
                        ad.ios_url = parse_result[idx++];

                        // Entries with app_id 0 are still read so the field position stays
                        // aligned, but they are not added.
                        if (ad.app_id == 0)
                            continue;

                        server_game_list[0].Add(ad);
                    }

                    // 배너.
                    total_count = int.Parse(parse_result[idx++]);

                    for (int i = 0; i < total_count; i++)
                    {
                        ADdata ad = new ADdata();

                        ad.app_id = int.Parse(parse_result[idx++]);
                        ad.file_name = parse_result[idx++];
                        ad.android_url = parse_result[idx++];
                        ad.ios_url = parse_result[idx++];

                        if (ad.app_id == 0)
                            continue;

                        server_game_list[1].Add(ad);
                    }

                    
                   
                    // Starts the download chain with more-games; banners follow once it finishes.
                    downloadFile(0);
                }
            }
        }
        
        void ResponseFromServerImage(Texture2D tex, REQUEST request_idx, int tag)
        {
            if (request_idx == REQUEST.DOWNLOAD_MOREGAME
                || request_idx == REQUEST.DOWNLOAD_BANNER)
            {
                try
                {
                    if (tex != null)
                    {
                        int type = 0;

                        if (request_idx == REQUEST.DOWNLOAD_MOREGAME)
                        {
                            type = 0;
                        }
                        else
                        {
                            type = 1;
                        }

                        // tag is the index sent with the request, applied to the current server
                        // list.
                        saveDownloadFile(tex, server_game_list[type][tag].file_name);

                        bool is_exist = false;

                        for (int i = 0; i < local_game_list[type].Count; i++)
                        {
                            // Matched by app_id alone; the stored file name is replaced by the
                            // server one.
                            if (local_game_list[type][i].app_id == server_game_list[type][tag].app_id)
                            {
                                local_game_list[type][i].file_name = server_game_list[type][tag].file_name;
                                is_exist = true;
                                break;
                            }
                        }

                        // New local entries carry only app_id and file_name; saveUpdate writes the
                        // full record from the server list.
                        if (!is_exist)
                        {
                            ADdata ad = new ADdata();
                            ad.app_id = server_game_list[type][tag].app_id;
                            ad.file_name = server_game_list[type][tag].file_name;
                            local_game_list[type].Add(ad);
                        }


                        // When more-games finish, the trial counter is reset so banners get their
                        // own cap.
                        if (downloadFile(type) && type == 0)
                        {
                            download_trial = 0;
                            downloadFile(1);
                        }

                    }
                }
                catch (System.Exception e)
                {
                    // Errors here, such as a tag outside the current list, are logged and end the
                    // chain.
                    Debug.Log("error - " + e.ToString());
                }
            }
        }

        private void RequestToServer(string php_file, string body, REQUEST request_idx)
        {
            RequestToServer(php_file, body, request_idx, 0);
        }

        private void RequestToServer(string php_file, string body, REQUEST request_idx, int tag)
        {
            Debug.Log("php:" + php_file + "/data:" + body);
            StartCoroutine(Request(php_file, body, request_idx, tag));
        }

        private IEnumerator Request(string php_file, string body, REQUEST request_idx, int tag)
        {
            // Info and image requests share one base address, with the file name appended as the
            // path.
            string url = NetworkObject.ServerURL("http://203.0.113.10:8184/Moregames/" + php_file);
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
            headers.Add("User-Agent", "Moregames");

            string data = "moregames=tgl";
            WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);
           

            yield return www;

            // Failed requests are only logged, so no callback runs and a pending download chain
            // stops there.
            if (www.error != null)
            {
                Debug.Log("response error:" + www.error);
            }
            else if (request_idx == REQUEST.GET_MOREGAMES_INFO)
            {
                string content = www.text;
                Debug.Log("response:" + content);
                ResponseFromServer(content, request_idx);
            }
            else if (request_idx == REQUEST.DOWNLOAD_MOREGAME
                || request_idx == REQUEST.DOWNLOAD_BANNER) 
            {
                ResponseFromServerImage(www.texture, request_idx, tag);
            }
        }
		
		// 광고 데이터 저장 클래스.
        public class ADdata
        {
            public int app_id;
            /// <summary>
            /// is_new is read and written only for more-games entries.
            /// </summary>
            public bool is_new;
            public string file_name;
			public string ios_url;
            public string android_url;
        }
	}
}
