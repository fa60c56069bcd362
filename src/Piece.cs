using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Fabric;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using Spine.Unity;

using UnityEngine.Serialization;

#if UNITY_PURCHASING
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
#endif

public class Piece : Entity {
	public List<BlockLetter> blocks = new List<BlockLetter>();
	
	public int x, y;
	
	public bool vertical;
	
	public string word { get; private set; }  
	
	public bool solved { get; private set; }
	
	public G.LetterType type { get; private set; }

	/// <summary>
	/// The piece's type is that of its first letter.
	/// </summary>
	public void Set(string _word) {
		word = _word;
		type = G.LetterTypeByString(_word.Substring(0, 1));
	}

	public void Solve() {
		solved = true;
	}

	public override void Start()
	{
		base.Start();
		
	}

	public override void Update()
	{
		base.Update();
	}
}
