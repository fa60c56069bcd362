/*
 * Loads a word list into a set and into per-length buckets, and builds crossword layouts from a
 * set of letters. Generate first keeps every dictionary word whose characters all appear among the
 * given letters. If their count falls within the requested range, it places one word horizontally
 * at the origin and attaches each remaining word perpendicular to a placed word at a shared
 * letter. Placements that clash with or touch other words are rejected. A failed run restarts, up
 * to 100 times, and the result is the list of placed pieces with grid coordinates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Dic  {

    /// <summary>
    /// One placed word: its position in the generated list, the grid cell of its first letter, its
    /// direction, and the indexes of pieces it crosses at matching letters.
    /// </summary>
    public class GenPiece {
        public string word;
        public char[] chars;
        /// <summary>
        /// The -1 defaults stay until Generate assigns real values.
        /// </summary>
        public int index = -1;
        public int x = -1;
        public int y = -1;
        public bool vertical = false;
        public List<int> sharedPieces = new List<int>();
    }

    /// <summary>
    /// A candidate position for a new word. count holds how many of its cells match letters of
    /// placed pieces other than the one it was attached to.
    /// </summary>
    public class GenPieceIntersection {
        public int x = -1;
        public int y = -1;
        public int count = 0;
        public bool vertical = false;
        
        public int Compare(GenPieceIntersection A, GenPieceIntersection B)
        {
            if (A == null || B == null)
            {
                return 0;
            }

            // Orders by descending count: A gives -1 when its count is at least B's and 1
            // otherwise; 0 comes back only when either side is null.
            if (A.count >= B.count)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Bucket i holds the words of length i + 2, so eleven buckets cover lengths 2 through 12.
    /// </summary>
    public static List<string>[] wordsN;
    public static HashSet<string> all;
    /// <summary>
    /// The number of dictionary words that fit the last Generate call's letters and length range.
    /// It is set even when Generate returns null.
    /// </summary>
    public static int gen_numPossibleWords;

    public static void Init() {
        int minwordlen = 2;
        int maxwordlen = 12;
        // Without the flag, every bucket and the set hold only the word justoneword.
        if(G.flag_loadDictionaries) {
            if(all != null) {
                all.Clear();
            }
            else {
                all = new HashSet<string>();
            }
            // Reads the commonwords text resource and splits it into lines on '\n'.
            string[] lines = (Resources.Load("commonwords") as TextAsset).text.Split('\n');
            foreach(string line in lines) {
                string s = line.Replace(" ", "");
                // A line ending in '\r' has that character turned into '}' and then removed, so
                // "cat\r" is stored as "cat". Any '}' already in a line is removed as well.
                s = s.Replace('\n', '}');
                s = s.Replace('\r', '}');
                s = s.Replace("}", "");
                // Only strings that Fensatia.IsLetters accepts are kept, and duplicates collapse
                // in the set.
                if(Fensatia.IsLetters(s)) {
                    all.Add(s);
                }
            }

            wordsN = new List<string>[maxwordlen - minwordlen + 1];
            int n = 0;
            // Each bucket is filled by a full scan of the set, so building the buckets takes
            // eleven passes over all words.
            for(int i = minwordlen; i <= maxwordlen; i++) {
                List<string> list = new List<string>();
                foreach(string s in Dic.all) {
                    if(s != null && s.Length == i) {
                        list.Add(s);
                    }
                }
                wordsN[n] = list;
                n++;
            }
        }
        else {
            // Every bucket gets its own list holding the single word, so the indexing matches the
            // loaded case.
            wordsN = new List<string>[maxwordlen - minwordlen + 1];
            for(int i = 0; i < wordsN.Length; i++) {
                wordsN[i] = new List<string>();
                wordsN[i].Add("justoneword");
            }
            all = new HashSet<string>();
            all.Add("justoneword");
        }
    }

    /// <summary>
    /// Returns the placed pieces. It returns null if the count of fitting words lies outside
    /// minwords to maxwords, or if 100 placement runs all fail.
    /// </summary>
    public static List<GenPiece> Generate(List<G.ELetter> letters, int minwords = 5, int maxwords = 10, int minwordlen = 3, int maxwordlen = 8) {
        List<string> words = new List<string>();
        List<char> letterchars = new List<char>();
        string fulllet = "";
        // Only the first character of each letter type's string is used for matching.
        foreach(G.ELetter l in letters) {
            string str = G.letterTypes[(int)l].str;
            letterchars.Add(str.ToCharArray()[0]);
            fulllet += str;
        }
        // go through all words in dic
        // check if its length is in the range of min and max
        // if every letter is in the letters list and it is not a word already, add it to words list

        foreach(string s in Dic.all) {
            // A word fits when each of its characters occurs among the letters. Occurrences are
            // not counted, so the letters T and O accept TOOT.
            if(s.Length >= minwordlen && s.Length <= maxwordlen) {
                char[] charray = s.ToCharArray();
                bool fits = true;
                for(int i = 0; i < charray.Length; i++) {
                    bool found = letterchars.Contains(charray[i]);
                    if(!found) {
                        fits = false;
                    }
                }
                if(fits) {
                    if(!words.Contains(s)) {
                        words.Add(s);
                    }
                }
            }
        }
        // Recorded before the range check, so a caller can read it after a null result.
        gen_numPossibleWords = words.Count;
        
        // The default range of 5 to 10 means, for example, that 4 or 11 fitting words end the call
        // with null at once.
        if(words.Count >= minwords && words.Count <= maxwords) {
            string str = "words " + words.Count + " (";
            foreach(string s in words) {
                str += s + "/";
            }
            str += ")";

            // pick a random word and place it
            // pick another word and try to place it, if not, get rid of it from the possible words list
            // if we can't place enough words, just try over again

            List<string> words_to_place = new List<string>();
            int max_len = 0;
            foreach(string s in words) {
                if(s.Length > max_len) {
                    max_len = s.Length;
                }
            }
            foreach(string s in words) {
                if(s.Length >= max_len - 1) {
                    words_to_place.Add(s);
                }
            }

            // Each run starts a fresh layout. Reaching cut 100 without a complete layout returns
            // null.
            for(int cut = 0; ; cut++) {

                if(cut >= 100) {
                    return null;
                }
                bool failed = false;
                GenPiece gp = new GenPiece();
                List <GenPiece> gens = new List<GenPiece>();
                gp.index = 0;
                // The first piece is a random fitting word laid horizontally at (0,0). All later
                // coordinates are relative to it and can be negative.
                gp.word = Fensatia.RandomElement<string>(words);
                gp.chars = gp.word.ToCharArray();
                gp.x = 0;
                gp.y = 0;
                gp.vertical = false;
                gens.Add(gp);

                List<GenPieceIntersection> intersections = new List<GenPieceIntersection>();

                // Every fitting word must be placed: words.Count - 1 more pieces are needed, so 6
                // fitting words need 5 more after the first.
                for(int ii = 0; ii < words.Count-1; ii++) {
                    gp = new GenPiece();
                    gp.index = gens.Count;
                    bool foundapiece = false;
                    int badTries = 0;
                    // Random words are drawn until one can be placed. A duplicate of a placed word
                    // is redrawn without counting. Each other attempt counts toward the limit
                    // checked below.
                    while(!foundapiece) {

                        bool alreadyexists = false;
                        gp.word = Fensatia.RandomElement<string>(words);
                        gp.chars = gp.word.ToCharArray();
                        foreach(GenPiece gen in gens) {
                            if(gen.word == gp.word) {
                                alreadyexists = true;
                            }
                        }
                        if(!alreadyexists) {
                            foundapiece = false;
                            intersections.Clear();
                            // The scan over the new word's characters stops after the first
                            // position that yields a valid spot. All placed pieces and their
                            // letters are still checked for that position, so several candidates
                            // can be collected.
                            for(int p = 0; p < gp.chars.Length && !foundapiece; p++) {
                                char mychar = gp.chars[p];

                                // Rebuilt for each character position, so crossings found for an
                                // earlier position do not carry over.
                                gp.sharedPieces = new List<int>();

                                foreach(GenPiece gen in gens) {
                                    // look through the pieces already on the board
                                    // find one that has a matching letter where we are
                                    for(int q = 0; q < gen.chars.Length; q++) {
                                        char thatchar = gen.chars[q];
                                        // the new piece is always generated perpendicular to the piece it crosses
                                        // we dont want two vertical pieces together
                                        // its also a checking/weeding step - two pieces might not intersect in a way that matters and we might throw them away
                                        // run the new piece positioned relative to this adjacent character
                                        // see if the new piece or this piece get altered at all
                                        // discard the new piece if so
                                        // if the new piece works, and makes at least one intersection, we use it - the new word will still be checked for intersections
                                        // if the old piece is the only piece we check, it will expect that a new word can only create the needed first intersection
                                        // rather than an intersection that is unneeded, or even a second or third, without it counting as bad

                                        if(mychar == thatchar) {
                                            GenPieceIntersection intersection = null;
                                            bool bad = false;
                                            gp.sharedPieces.Clear();
                                            gp.sharedPieces.Add(gen.index);
                                            // The new piece runs perpendicular to the piece it
                                            // crosses, aligned so its character p sits on that
                                            // piece's character q. For example, CAT horizontal at
                                            // (0,0) and BAT with p = 1 and q = 1 put BAT vertical
                                            // at (1,-1), covering (1,-1) to (1,1) and sharing the
                                            // A at (1,0).
                                            gp.vertical = !gen.vertical;
                                            if(gp.vertical) {
                                                gp.x = gen.x + q;
                                                gp.y = gen.y - p;
                                            }
                                            else {
                                                gp.x = gen.x - p;
                                                gp.y = gen.y + q;
                                            }
                                            // run through other pieces
                                            // make sure we dont drill into them
                                            foreach(GenPiece gen2 in gens) {
                                                if(gen != gen2) {
                                                    if(gen2.vertical != gp.vertical) {
                                                        for(int i = 0; i < gen2.chars.Length; i++) {
                                                            int x = gen2.x;
                                                            int y = gen2.y;
                                                            if(gen2.vertical) {
                                                                y += i;
                                                            }
                                                            else {
                                                                x += i;
                                                            }
                                                            for(int j = 0; j < gp.chars.Length; j++) {
                                                                int xx = gp.x;
                                                                int yy = gp.y;
                                                                if(gp.vertical) {
                                                                    yy += j;
                                                                }
                                                                else {
                                                                    xx += j;
                                                                }
                                                                if(x == xx && y == yy && gp.chars[j] == gen2.chars[i]) {
                                                                    gp.sharedPieces.Add(gen2.index);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            int numintersections = 0;
                                            // Second pass over the pieces other than the one
                                            // crossed. A shared cell with a different letter makes
                                            // the spot bad, and a shared cell with the same letter
                                            // counts as an intersection. Any side-by-side contact
                                            // with a piece not in sharedPieces is also bad.
                                            foreach(GenPiece gen2 in gens) {
                                                if(gen != gen2) {
                                                    for(int i = 0; i < gen2.chars.Length; i++) {
                                                        int x = gen2.x;
                                                        int y = gen2.y;
                                                        if(gen2.vertical) {
                                                            y += i;
                                                        }
                                                        else {
                                                            x += i;
                                                        }

                                                        for(int j = 0; j < gp.chars.Length; j++) {
                                                            int xx = gp.x;
                                                            int yy = gp.y;
                                                            if(gp.vertical) {
                                                                yy += j;
                                                            }
                                                            else {
                                                                xx += j;
                                                            }
                                                            // check intersections
                                                            if(x == xx && y == yy) {
                                                                if(gp.chars[j] != gen2.chars[i]) {
                                                                    bad = true;
                                                                }
                                                                else {
                                                                    numintersections++;
                                                                }
                                                            }
                                                            
                                                            // check before or after letters
                                                            if(!gp.sharedPieces.Contains(gen2.index)) {
                                                                // Cells one step apart horizontally or vertically
                                                                // count as touching, while diagonal neighbours do
                                                                // not: (2,3) and (2,4) touch, but (2,3) and (3,4) do
                                                                // not.
                                                                int di = Mathf.Abs(x - xx);
                                                                int dj = Mathf.Abs(y - yy);
                                                                if((di == 0 && dj == 1) || (dj == 0 && di == 1)) {
                                                                    bad = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // A clean spot becomes a candidate and, through
                                            // foundapiece, ends the scan over further character
                                            // positions.
                                            if(!bad) {
                                                intersection = new GenPieceIntersection();
                                                intersection.x = gp.x;
                                                intersection.y = gp.y;
                                                intersection.vertical = gp.vertical;
                                                intersection.count = numintersections;
                                                foundapiece = true;
                                                if(intersection != null)
                                                    intersections.Add(intersection);
                                            }
                                        }
                                    }
                                }
                            }
                                    // we've gone through our pieces and have a list of valid intersections
                            if(intersections.Count > 0) {
                                foundapiece = true;
                                // One candidate is chosen at random from a shuffled copy, and the
                                // piece is appended with that position and direction.
                                intersections = Fensatia.ShuffledCopy<GenPieceIntersection>(intersections);
                                gp.x = intersections[0].x;
                                gp.y = intersections[0].y;
                                gp.vertical = intersections[0].vertical;
                                gens.Add(gp);
                            }
                            badTries++;
                            // More than 100 counted attempts abandon this run, and the outer loop
                            // starts a new one.
                            if(badTries > 100) {
                                failed = true;
                                break;
                            }
                        }
                    }
                    if(failed)
                        break;
                }
                // A failed run discards its pieces and starts over. Otherwise the pieces are
                // returned in placement order, each index equal to its position in the list.
                if(failed)
                    continue;
        // building worked! return
                return gens;
            }
        }
        return null;
    }
}
