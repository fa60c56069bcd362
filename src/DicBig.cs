using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.IO;

/// <summary>
/// Large word set held in upper case; words with no A, E, I, O, U or Y are dropped.
/// </summary>
public class DicBig  {
    public static HashSet<string> all;

    public static void Init() {
        if(G.flag_loadDictionaries) {
            if(all != null) {
                all.Clear();
            }
            else {
                all = new HashSet<string>();
            }
               
            if(G.flag_loadDictionaries) {

                if(G.flag_loadDicWithStreamReader) {
                    // Reads from the project folder on disk, which differs from where Resources
                    // assets live in a player build.
                    StreamReader file = new StreamReader(Application.dataPath + "/Resources/words.txt");
                    string line = null;
                    do {
                        line = file.ReadLine();
                        if(line != null) {

                            // Upper-casing keeps entries in the same case as the vowel test.
                            line = line.Replace(" ", "").ToUpper();

                            // some consonants dont have item images, so those words need to be weeded and throw away before setting the puzzle

                            bool hasVowel = false;
                            for(int i = 0; i < line.Length; i++) {
                                if(line[i] == 'A' || line[i] == 'E' || line[i] == 'I' || line[i] == 'O' || line[i] == 'U' || line[i] == 'Y') {
                                    hasVowel = true;
                                    break;
                                }
                            }
                            if(hasVowel) {
                                all.Add(line);
                            }
                        }
                    } while (line != null);
                    file.Close();
                }
                else {
                    foreach(string line in ((TextAsset)Resources.Load("words")).text.Split('\n')) {
                        if(line != null) {

                            // Lines are split only on '\n', so a trailing '\r' from Windows line
                            // endings is removed with the spaces.
                            string uppercased = line.Replace(" ", "").Replace("\r", "").ToUpper();

                            // some consonants dont have item images, so those words need to be weeded and throw away before setting the puzzle

                            bool hasVowel = false;
                            for(int i = 0; i < uppercased.Length; i++) {
                                if(uppercased[i] == 'A' || uppercased[i] == 'E' || uppercased[i] == 'I' || uppercased[i] == 'O' || uppercased[i] == 'U' || uppercased[i] == 'Y') {
                                    hasVowel = true;
                                    break;
                                }
                            }
                            if(hasVowel) {
                                all.Add(uppercased);
                            }
                        }
                    }
                }
            }
        }
        else {
            // Without loaded dictionaries the set holds only a placeholder word.
            all = new HashSet<string>();
            all.Add("justoneword");
        }
    }
}
