/*
 * Shows a paged grid of country buttons for choosing the player's avatar, and animates a swap on
 * the avatar when the choice changes. Start builds the country list and records the rest pose of
 * the unitedNations ball. onTapIn resets to the first page and fills the grid through updateTable.
 * Clicking an unlocked button only writes MainData.avatarCountry. Update sees that it differs from
 * current, slides the ball toward haircutPoint over half a second, then runs doHaircut, which
 * plays the effects and applies the country to the avatar; onTapOut copies the choice to the main
 * menu avatars and saves it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class MenuAvatarController : MonoBehaviour
{


    public MainMenuController main;

    public CountryBallBackground unitedNations;

    public CountryBallBackground avatar;

    public Text countrLabel;
    public MenuAvatarControllerProfile buttonSource;
    public RectTransform buttonsPanel;
    public List<MenuAvatarControllerProfile> buttons = new List<MenuAvatarControllerProfile>();

    public List<CountryData> countrysList;


    /// <summary>
    /// Rest local position captured in Start. Update lerps between it and haircutPoint, which is in
    /// the parent's local space, as OnDrawGizmos shows.
    /// </summary>
    private Vector3 haircutOriPoint;
    public Vector3 haircutPoint;
    private Vector3 haircutOriRotation;
    public Vector3 haircutRotation;
    public ParticleSystem haircutEffect;

    public float margin = 18;
    public float space = 10;

    /// <summary>
    /// Zero-based page index; the first country on a page is at page * xCount * yCount.
    /// </summary>
    int page = 0;

    /// <summary>
    /// Country last applied to the avatar. A mismatch with MainData.avatarCountry is what starts
    /// the swap animation.
    /// </summary>
    CountryData current;

    /// <summary>
    /// Swap progress: 0 is the rest pose and 1 is the full haircut pose. It can overshoot 1
    /// slightly, which the clamping Lerp calls absorb.
    /// </summary>
    float haircutTimer = 0;

    public AnimationClip haircutAnimation;
    public AudioClip haircutSource;

    public Mesh defaultBallModel;

    /// <summary>
    /// When set, every button gets a click handler whatever the unlocked list holds.
    /// </summary>
    public bool unlockedAll;

    public void Start()
    {
        // Main countries come first, then the extra ones, and the grid indexes into this combined
        // order.
        countrysList = new List<CountryData>();
        countrysList.AddRange(MainData.countryList);
            countrysList.AddRange(MainData.countryExtraList);
        haircutOriPoint = unitedNations.transform.localPosition;
        haircutOriRotation = unitedNations.transform.localEulerAngles;

        current = MainData.avatarCountry;

    }

    public void onTapIn()
    {

        page = 0;

        avatar.setCountry(MainData.avatarCountry);
        current = MainData.avatarCountry;

        countrLabel.text = MainData.avatarCountry.getTitle();
        updateTable();   
    
    }

    /// <summary>
    /// Fits as many buttons as the panel allows. For example, a panel width of 400, margin 18,
    /// button width 60 and space 10 gives floor((400-36-60)/70+1) = 5 columns, which use 376 of the
    /// 400 units.
    /// </summary>
    void updateTable(){
  

            Vector3[] corners = new Vector3[4];
            buttonsPanel.GetWorldCorners(corners);
            var rect = buttonSource.GetComponent<RectTransform>();
            var xCount = Mathf.FloorToInt((buttonsPanel.rect.width - margin * 2 - rect.rect.width) / (rect.rect.width + space) + 1);
            var yCount = Mathf.FloorToInt((buttonsPanel.rect.height - margin * 2 - rect.rect.height) / (rect.rect.height + space) + 1);

            // Buttons are created only on the first call. Later calls reuse the same slots and
            // assume the same grid size.
            if (buttons.Count == 0)
            {

                for (int y = 0; y < yCount; y++)
                {
                    for (int x = 0; x < xCount; x++)
                    {
                        var i = x + (y * xCount) + (page * xCount * yCount);

                        var button = Instantiate(buttonSource);
                        buttons.Add(button);
                        button.GetComponent<RectTransform>().SetParent(buttonsPanel);

                        // GetWorldCorners returns bottom-left, top-left, top-right, bottom-right.
                        // The button moves along the top edge by the fraction of its centre's x,
                        // then down the left edge by the fraction of its centre's y, so row 0 is
                        // at the top.
                        button.transform.position = Vector3.Lerp(corners[1], corners[2], (margin + (rect.rect.width + space) * x + rect.rect.width * 0.5f) / buttonsPanel.rect.width)
                        + (corners[0] - corners[1]) * ((margin + (rect.rect.height + space) * y + rect.rect.height * 0.5f) / buttonsPanel.rect.height);

                        // SetParent keeps the world transform, so local scale and rotation are
                        // reset afterwards.
                        button.transform.localScale = Vector3.one;
                        button.transform.localRotation = Quaternion.identity;
                    }
                }

            }


            for (int y = 0; y < yCount; y++)
            {
                for (int x = 0; x < xCount; x++)
                {
                    var i = x + (y * xCount) + (page * xCount * yCount);


                    // The slot index does not depend on the page, while i adds the page offset. On
                    // a 5x3 grid, page 1, slot (2,1) shows country 2+5+15 = 22.
                    var button = buttons[x + y * xCount];

                    // Slots past the end of the list are hidden, which leaves the last page partly
                    // empty.
                    if (i >= countrysList.Count)
                    {
                        button.gameObject.SetActive(false);
                        continue;
                    }

                            button.gameObject.SetActive(true);

                    var country = countrysList[i];

                    button.setCountry(country);

                    // Buttons are reused across pages, so old listeners must go or a click would
                    // also select a country from an earlier page.
                    button.GetComponent<Button>().onClick.RemoveAllListeners();

                    if (MainData.countryUnlockedList.Contains(country) || unlockedAll)
                    {
                        // The lambda captures this iteration's country, so each button selects its
                        // own country.
                        button.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                onButtonClick(country);
                                return;
                            });

                         button.lockIcon.SetActive(false);
                    }
                    else
                    {
                        // A locked button gets no listener, so clicking it does nothing.
                        button.lockIcon.SetActive(true);
                    }
                }
            }

}

        public void onTapOut()
        {
            foreach (var s in main.avatars)
            {
                // Same reset sequence as the end of doHaircut: remove the attached object, restore
                // the default mesh, then apply the country.
                s.removeObject();

                s.renderer.sharedMesh = defaultBallModel;
                s.setCountry(MainData.avatarCountry);
            }


            MainData.saveSelectedAvatar();
        }

        public void onLeftTap()
        {

            if (page > 0)
            {
                page--;
            }
            updateTable();
        }
        /// <summary>
        /// Recomputes the grid size the same way as updateTable. It advances only if the next page
        /// would start inside the list: with 15 per page and 40 countries, page 1 goes to page 2
        /// (30 &lt; 40), but page 2 stays (45 &gt;= 40).
        /// </summary>
        public void onRightTap()
        {

            Vector3[] corners = new Vector3[4];
            buttonsPanel.GetWorldCorners(corners);
            var rect = buttonSource.GetComponent<RectTransform>();
            var xCount = Mathf.FloorToInt((buttonsPanel.rect.width - margin * 2 - rect.rect.width) / (rect.rect.width + space) + 1);
            var yCount = Mathf.FloorToInt((buttonsPanel.rect.height - margin * 2 - rect.rect.height) / (rect.rect.height + space) + 1);
        
                if ((page+1)*xCount*yCount < countrysList.Count)
                {
                    page++;
                }
                updateTable();
        }

        public void onButtonClick(CountryData country)
        {
            // Only records the choice. Update and doHaircut change the visuals.
            MainData.avatarCountry = country;
        }


        void Update()
        {

            float dis = Vector3.Distance(haircutOriPoint, haircutPoint);
            float rot = Quaternion.Angle(Quaternion.Euler(haircutRotation), Quaternion.Euler(haircutOriRotation));

            // The timer climbs to 1 in 0.5 s. The inner check starts doHaircut once and then stops
            // incrementing. If the choice is reverted before the timer reaches 1, the timer falls
            // back and no swap happens.
            if (current != MainData.avatarCountry)
            {
                if (haircutTimer < 1)
                {
                    haircutTimer += Time.deltaTime / 0.5f;
                    if (haircutTimer >= 1)
                    {
                        StartCoroutine("doHaircut");
                    }
                }

            }
            else
            {
                // After doHaircut sets current, this branch returns the ball to its rest pose over
                // 0.5 s.
                if (haircutTimer > 0)
                {
                    haircutTimer -= Time.deltaTime / 0.5f;
                }
            }
            unitedNations.transform.localPosition = Vector3.Lerp(haircutOriPoint, haircutPoint, haircutTimer);
            unitedNations.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(haircutOriRotation), Quaternion.Euler(haircutRotation), haircutTimer);

        }

        /// <summary>
        /// Plays the animation and sound, starts the particles after 0.1 s and stops them 0.5 s
        /// later. It then reads MainData.avatarCountry, so a choice changed during the wait is the
        /// one applied.
        /// </summary>
        IEnumerator doHaircut()
        {
            var country = unitedNations.GetComponent<CountryBallBackground>();
            country.doAnmation(haircutAnimation);

            MusicSoundController.playSound(haircutSource);

            yield return new WaitForSeconds(0.1f);
            haircutEffect.Play();


            yield return new WaitForSeconds(0.5f);
            haircutEffect.Stop();


            current = MainData.avatarCountry;

            countrLabel.text = current.getTitle();


            avatar.removeObject();
            avatar.renderer.sharedMesh = defaultBallModel;
            avatar.setCountry(current);

        }

        /// <summary>
        /// Draws the target position in the parent's space, plus a 3-unit line along the target
        /// rotation's forward direction.
        /// </summary>
        void OnDrawGizmos()
        {

            var pos = unitedNations.transform.parent.TransformPoint( haircutPoint);
            Gizmos.DrawWireSphere(pos, 1);

            Gizmos.DrawLine(pos, pos + unitedNations.transform.parent.rotation * Quaternion.Euler(haircutRotation) * Vector3.forward * 3);

        }

}
