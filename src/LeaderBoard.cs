using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using CalviNor;

/// <summary>
/// Friends' leaderboard on Facebook: the people counts of the player and the friends who play,
/// ranked, a daily gem reward by the player's rank, friends' pictures and invites.
/// </summary>
public class LeaderBoard : MonoBehaviour
{
	public static LeaderBoard Instance;

	[SerializeField]
	private PlayerRankingCell rankingCell;
	[SerializeField]
	private Transform rankingContent;
	[SerializeField]
	private RewardButton rewardButton;
	[SerializeField]
	private InviteFriendButton inviteFriendButton;

	private static readonly List<string> readPermissions = new List<string>() { "public_profile", "user_friends" };

	private List<Player> players = new List<Player>();
	private List<PlayerRankingCell> cells = new List<PlayerRankingCell>();
	private Dictionary<string, Sprite> pictures = new Dictionary<string, Sprite>();

	void Awake()
	{
		Instance = this;
		rewardButton.Reward = CollectDailyReward;
	}

	#region Public
	/// <summary>
	/// Called when the game starts: loads the ranking if the player is logged in.
	/// </summary>
	public void Init()
	{
		if (FB.IsInitialized)
		{
			OnInitComplete();
		}
		else
		{
			FB.Init(OnInitComplete);
		}
	}

	public bool IsReadPermissionGranted()
	{
		if (!FB.IsLoggedIn || AccessToken.CurrentAccessToken == null)
		{
			return false;
		}
		foreach (string permission in AccessToken.CurrentAccessToken.Permissions)
		{
			if (permission == "user_friends")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The invite button: logs in first, then invites friends.
	/// </summary>
	public void OnClickInviteButton()
	{
		if (!IsReadPermissionGranted())
		{
			FB.LogInWithReadPermissions(readPermissions, OnLoginResult);
		}
		else
		{
			FB.AppRequest(Localization.Get("txt_invite_message"), null, null, null, null, string.Empty, Localization.Get("txt_app_name"), OnInviteResult);
		}
	}

	/// <summary>
	/// Posts the player's people count as the score friends see.
	/// </summary>
	public void PublishScore(int score)
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData["score"] = score.ToString();
		FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("LeaderBoard: score published " + score);
			}
			else
			{
				Debug.LogWarning("LeaderBoard: publish score failed " + result.Error);
			}
		}, formData);
	}

	/// <summary>
	/// A friend's picture for the UFO, picked at random; null while none is loaded.
	/// </summary>
	public Sprite GetPicture()
	{
		List<Sprite> friends = new List<Sprite>();
		for (int i = 0; i < players.Count; i++)
		{
			if (!players[i].IsSelf && pictures.ContainsKey(players[i].Id))
			{
				friends.Add(pictures[players[i].Id]);
			}
		}
		if (friends.Count == 0)
		{
			return null;
		}
		return friends.GetRandomValue();
	}
	#endregion

	#region Facebook
	void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			LoadScores();
		}
		RefreshButtons();
	}

	void OnLoginResult(ILoginResult result)
	{
		if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && FB.IsLoggedIn)
		{
			Debug.Log("LeaderBoard: logged in " + AccessToken.CurrentAccessToken.UserId);
			PublishScore(GameSave.TotalPeopleCount);
			LoadScores();
		}
		else
		{
			Debug.Log("LeaderBoard: login failed");
		}
		RefreshButtons();
	}

	void OnInviteResult(IAppRequestResult result)
	{
		if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
		{
			Debug.Log("LeaderBoard: friends invited");
		}
	}

	void LoadScores()
	{
		FB.API("/app/scores?fields=score,user", HttpMethod.GET, OnScoresLoaded);
	}

	/// <summary>
	/// Ranks the answer by score, highest first; the player's rank sets the daily reward.
	/// </summary>
	void OnScoresLoaded(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
		{
			Debug.LogWarning("LeaderBoard: load scores failed " + result.Error);
			return;
		}

		players.Clear();
		List<object> data = result.ResultDictionary["data"] as List<object>;
		for (int i = 0; i < data.Count; i++)
		{
			Dictionary<string, object> entry = data[i] as Dictionary<string, object>;
			Dictionary<string, object> user = entry["user"] as Dictionary<string, object>;
			string id = user["id"] as string;
			bool isSelf = id == AccessToken.CurrentAccessToken.UserId;
			players.Add(new Player(id, user["name"] as string, Convert.ToInt32(entry["score"]), isSelf));
			if (!isSelf)
			{
				LoadPicture(id);
			}
		}
		players.Sort(delegate (Player x, Player y)
		{
			return y.Score.CompareTo(x.Score);
		});

		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].IsSelf)
			{
				GameSave.FacebookReward = GetReward(i + 1);
			}
		}
		Debug.Log("LeaderBoard: " + players.Count + " players, daily reward " + GameSave.FacebookReward);

		ShowRanking();
		RefreshButtons();
	}

	void LoadPicture(string id)
	{
		if (pictures.ContainsKey(id))
		{
			return;
		}
		FB.API("/" + id + "/picture?type=square", HttpMethod.GET, delegate (IGraphResult result)
		{
			if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
			{
				pictures[id] = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
			}
		});
	}
	#endregion

	#region Ranking
	/// <summary>
	/// The first gets the most gems, each rank below a share of it: 25, 12, 8, 6... at least 1.
	/// </summary>
	public static int GetReward(int rank)
	{
		return Mathf.Max(1, GameSetting.MaxFacebookReward / rank);
	}

	void ShowRanking()
	{
		for (int i = 0; i < cells.Count; i++)
		{
			Destroy(cells[i].gameObject);
		}
		cells.Clear();

		for (int i = 0; i < players.Count; i++)
		{
			PlayerRankingCell cell = Instantiate(rankingCell);
			cell.transform.SetParent(rankingContent, false);
			cell.gameObject.SetActive(true);
			Sprite picture = pictures.ContainsKey(players[i].Id) ? pictures[players[i].Id] : null;
			cell.SetData(i + 1, picture, players[i].Name, players[i].Score, GetReward(i + 1), players[i].IsSelf);
			cells.Add(cell);
		}
	}

	void RefreshButtons()
	{
		if (inviteFriendButton.gameObject.activeInHierarchy)
		{
			inviteFriendButton.RefreshButton();
		}
		rewardButton.SetActive(IsRewardAvailable());
	}
	#endregion

	#region Daily Reward
	// days since 1970 in local time, so the day turns at the player's midnight
	static int Today
	{
		get { return (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays; }
	}

	bool IsRewardAvailable()
	{
		return FB.IsLoggedIn && GameSave.FacebookReward > 0 && GameSave.LastRewardDay != Today;
	}

	/// <summary>
	/// The reward button's action: the gems of the player's rank, once a day.
	/// </summary>
	void CollectDailyReward()
	{
		if (!IsRewardAvailable())
		{
			Debug.Log("LeaderBoard: daily reward refused");
			return;
		}

		GameSave.LastRewardDay = Today;
		ActionController.Instance.GainPremiumCurrency(GameSave.FacebookReward, ActionSource.Gift);
		Debug.Log("LeaderBoard: daily reward " + GameSave.FacebookReward);
		rewardButton.SetActive(false);
	}
	#endregion
}
