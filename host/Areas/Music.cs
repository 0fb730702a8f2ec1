/*
 * Builds the music scene objects and registers the music player and preview popups. BuildInGame
 * adds the player, bundle loader, data wrapper and beat objects, gives the information bar its
 * localized text, lists the two built-in album covers and adds the hidden music player button.
 * BuildMusicPlayerPopup makes three table tabs through Table, their cell templates through Cell
 * and their tab buttons through TabButton. KeyField and TextChild add the text children that both
 * popups' fields point at.
 */
using System.Collections.Generic;
using PGMusic;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Music area's objects in the InGame scene and its prefabs, plainest form (blank art).</summary>
public static class MusicArea
{
    public static void BuildInGame()
    {
        SceneBuilder.Add("MusicPlayerNew", typeof(MusicPlayerNew));
        SceneBuilder.Add("LoadBundles", typeof(LoadBundles));
        SceneBuilder.Add("MusicDataAPIWrapper", typeof(MusicDataAPIWrapper));
        TapWithBeat tapWithBeat = SceneBuilder.Add("TapWithBeat", typeof(TapWithBeat)).GetComponent<TapWithBeat>();
        // The beat icon and its frame are UI objects: the pattern tutorial highlights the frame.
        tapWithBeat.IconCalibrated = SceneBuilder.Add("TapWithBeat/IconCalibrated", typeof(RectTransform));
        tapWithBeat.IconCalibratedFrame = SceneBuilder.Add("TapWithBeat/IconCalibratedFrame", typeof(RectTransform));
        SceneBuilder.Add("TapWithPatternMarquee", typeof(TapWithPatternMarqueeController));

        // The tip bar's text, localized by key.
        GameObject tip = SceneBuilder.Add("InformationBarController/displayText", typeof(Text), typeof(CalviNor.Localize));
        // Find reaches the object under which displayText was just added. Its
        // InformationBarController gets the Text and the Localize of that one child.
        InformationBarController bar = SceneBuilder.Find("InformationBarController").GetComponent<InformationBarController>();
        SceneBuilder.Set(bar, "displayText", tip.GetComponent<Text>());
        SceneBuilder.Set(bar, "textLocalize", tip.GetComponent<CalviNor.Localize>());

        // The built-in songs' two album covers.
        AssetBundleHandler bundles = SceneBuilder.Add("AssetBundleHandler").GetComponent<AssetBundleHandler>();
        // SurfingTheCosmicWave is at index 0 of the cover list, and Emerald at index 1.
        SceneBuilder.Set(bundles, "albumArtList", new List<Sprite>
        {
            (Sprite)Resources.Load("AlbumArt/SurfingTheCosmicWave", typeof(Sprite)),
            (Sprite)Resources.Load("AlbumArt/Emerald", typeof(Sprite)),
        });

        // The music player button opens the player; hidden until GameStartController shows it.
        GameObject button = SceneBuilder.Add("GameStartController/MusicPlayerButton", typeof(ImageDissolve), typeof(Button));
        SceneBuilder.Set(SceneBuilder.Find("GameStartController").GetComponent<GameStartController>(), "musicPlayerButtonAnimation",
            button.GetComponent<ImageDissolve>());
        // MusicPlayerNew.Instance is read on each click, not at build time.
        button.GetComponent<Button>().onClick.AddListener(delegate { MusicPlayerNew.Instance.ShowMusicPlayer(); });
        button.SetActive(false);
    }

    /// <summary>The two music popups, under the paths PopupManager's prefabs are loaded from.</summary>
    public static void RegisterPrefabs()
    {
        Resources.RegisterPrefab("Popups/MusicPlayerPopup", BuildMusicPlayerPopup);
        Resources.RegisterPrefab("Popups/ItunesPreviewPopup", BuildItunesPreviewPopup);
    }

    /// <summary>
    /// Three tabs (library, store top chart, hot tracks), each a table; a search bar; the cell
    /// templates wait, inactive, under "Cells".
    /// </summary>
    static GameObject BuildMusicPlayerPopup()
    {
        GameObject root = new GameObject("MusicPlayerPopup");
        MusicPlayerPopUp popup = root.AddComponent<MusicPlayerPopUp>();

        // Each table sits at <tab>/Table under the root, for the tabs Library, TopSongs and
        // HotTracks.
        SceneBuilder.Set(popup, "_libSongTable", Table(root, "Library"));
        SceneBuilder.Set(popup, "_strSongTable", Table(root, "TopSongs"));
        SceneBuilder.Set(popup, "_recommendedSongTable", Table(root, "HotTracks"));

        GameObject cells = SceneBuilder.Add(root, "Cells");
        // The parent is inactive, so the cell templates under it stay hidden while the popup
        // shows.
        cells.SetActive(false);
        SceneBuilder.Set(popup, "_libSongTableCell", Cell(cells, "LibraryCell", typeof(LibraryMusicViewCell)));
        SceneBuilder.Set(popup, "_strSongTableCell", Cell(cells, "TopSongCell", typeof(ItunesMusicViewCell)));
        ItunesMusicViewCell hotCell = (ItunesMusicViewCell)Cell(cells, "HotTrackCell", typeof(ItunesMusicViewCell));
        // Only the hot-tracks cell sets useItunesMusicSongList to false; the top-songs cell keeps
        // its own value.
        SceneBuilder.Set(hotCell, "useItunesMusicSongList", false);
        SceneBuilder.Set(popup, "_recommendedSongTableCell", hotCell);

        SceneBuilder.Set(popup, "libraryButton", TabButton(root, "LibraryButton", popup.ShowLibrary));
        SceneBuilder.Set(popup, "itunesButton", TabButton(root, "TopSongsButton", popup.ShowItunesTopSongs));
        SceneBuilder.Set(popup, "ourLikesButton", TabButton(root, "HotTracksButton", popup.ShowHotTracks));

        // The tabs show once the player taps the decoration that stands in their place.
        GameObject decoration = SceneBuilder.Add(root, "decoration");
        // The Toggle passes its new bool to ShowTopButtons on each change.
        decoration.AddComponent<Toggle>().onValueChanged.AddListener(popup.ShowTopButtons);
        SceneBuilder.Set(popup, "decoration", decoration);

        GameObject search = SceneBuilder.Add(root, "Search");
        popup.SearchBar = SceneBuilder.Add(search, "SearchBar").AddComponent<InputField>();
        // The input field shows what is typed through this Text child, its textComponent.
        popup.SearchBar.textComponent = SceneBuilder.Add(popup.SearchBar.gameObject, "Text").AddComponent<Text>();

        SceneBuilder.AutoWire(root);
        return root;
    }

    static TableView Table(GameObject root, string name)
    {
        GameObject table = SceneBuilder.Add(root, name + "/Table");
        // The table is 600 by 800. Its ScrollRect scrolls the Content child, and the TableView is
        // added last and returned.
        table.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 800);
        ScrollRect scrollRect = table.AddComponent<ScrollRect>();
        GameObject content = SceneBuilder.Add(table, "Content");
        scrollRect.content = content.AddComponent<RectTransform>();
        return table.AddComponent<TableView>();
    }

    static TableViewCell Cell(GameObject parent, string name, System.Type type)
    {
        GameObject cell = SceneBuilder.Add(parent, name);
        cell.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
        // The given type must derive from TableViewCell, or this cast throws.
        TableViewCell component = (TableViewCell)cell.AddComponent(type);
        KeyField(component, cell);
        // A click on the row selects its song.
        Button select = cell.AddComponent<Button>();
        // Any type other than LibraryMusicViewCell takes the else branch and is cast to
        // ItunesMusicViewCell, so any third cell type throws InvalidCastException there.
        if (component is LibraryMusicViewCell)
            select.onClick.AddListener(((LibraryMusicViewCell)component).SelectSong);
        else
        {
            select.onClick.AddListener(((ItunesMusicViewCell)component).SelectSong);
            ((ItunesMusicViewCell)component).btnCell = select;
            // The chart ranks inside their badges.
            foreach (string badge in new[] { "starBadge", "triangleBadge" })
            {
                GameObject badgeObject = SceneBuilder.Add(cell, badge);
                SceneBuilder.Set(component, badge, badgeObject);
                SceneBuilder.Set(component, badge + "Rank", SceneBuilder.Add(badgeObject, badge + "Rank").AddComponent<Text>());
            }
        }
        return component;
    }

    static GameObject TabButton(GameObject root, string name, UnityEngine.Events.UnityAction action)
    {
        // All tab buttons share a Tabs parent under the root.
        GameObject button = SceneBuilder.Add(root, "Tabs/" + name);
        button.AddComponent<Button>().onClick.AddListener(action);
        return button;
    }

    /// <summary>The song's name, artist, cover and key, and the back button.</summary>
    static GameObject BuildItunesPreviewPopup()
    {
        GameObject root = new GameObject("ItunesPreviewPopup");
        ItunesPreviewPopup popup = root.AddComponent<ItunesPreviewPopup>();
        SceneBuilder.Set(popup, "songNameTransform", TextChild(root, "SongName"));
        SceneBuilder.Set(popup, "artistNameTransform", TextChild(root, "ArtistName"));
        GameObject album = SceneBuilder.Add(root, "AlbumImage");
        album.AddComponent<Image>();
        // Adding the Image on the line above also gave the object a RectTransform, which is what
        // this reads.
        SceneBuilder.Set(popup, "albumImage", album.GetComponent<RectTransform>());
        KeyField(popup, root);
        SceneBuilder.Add(root, "BackButton").AddComponent<Button>().onClick.AddListener(popup.OnBackButtonPress);
        SceneBuilder.AutoWire(root);
        return root;
    }

    /// <summary>The key's label ("major") inside the field that shows or hides it.</summary>
    static void KeyField(Component component, GameObject parent)
    {
        GameObject keyField = SceneBuilder.Add(parent, "keyField");
        SceneBuilder.Set(component, "keyField", keyField);
        // The component must have fields named keyField and major; the library cells, iTunes cells
        // and preview popup all go through here.
        SceneBuilder.Set(component, "major", SceneBuilder.Add(keyField, "major").AddComponent<Text>());
    }

    static RectTransform TextChild(GameObject root, string name)
    {
        GameObject child = SceneBuilder.Add(root, name);
        child.AddComponent<Text>();
        // Adding the Text also added the RectTransform that is returned.
        return child.GetComponent<RectTransform>();
    }
}
