using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using NOTCG;

// メインデータとその他データの受け渡し役
public class GameOverController : MonoBehaviour
{
    public SanctionEnding gameOverSanction;
    public VaultEnding gameOverVault;
    public BurnEnding gameOverBurn;
    public ObesityEnding gameOverObesity;
    public ResultPanel resultPanel;
    public SoundLibrary soundLibrary;

    [System.Serializable]
    public class ResultPanel
    {
        public GameObject root;
        public Text score;
        public Text solved;
        public Text timer;
        public Text coin;
        public Text extraCoin;
        public Button movieButton;
    }

    [System.Serializable]
    public class SoundLibrary
    {
        public AudioClip talk;
        public AudioClip music;
    }

    Coroutine current;
    public int extraCoin = 20;
    void Awake()
    {
        if (!MainData.gameoverPreview && TempData.current != null)
        {
            TempData.current.pushValueToMain();
            MainData.earnCoin(TempData.current.coinRecord + extraCoin + Mathf.FloorToInt(TempData.current.scoreRecord / 100.0f));
			
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add ("time", TempData.current.timeRecord);
			dic.Add ("score", TempData.current.scoreRecord);
        }
        else
        {
            resultPanel.movieButton.interactable = false;
        }
        if (!MainData.everyPlayEnabled)
        {
            resultPanel.movieButton.interactable = false;
        }

        resultPanel.root.SetActive(false);

        if (!MainData.gameoverPreview)
        {
            Resources.UnloadUnusedAssets();
        }
        MusicSoundController.playMusic(soundLibrary.music);
		MainData.unlockContent(MainData.gameoverType.ToString());
        EndingBase target = null;
        if (MainData.gameoverType == MainData.GameOverType.NotEnoughPopulation)
        {
            target = gameOverVault;
        }
        else if (MainData.gameoverType == MainData.GameOverType.PlayerDamageTooMuch)
        {
            target = gameOverSanction;
        }
        else if (MainData.gameoverType == MainData.GameOverType.TooDepressive)
        {
            target = gameOverBurn;
        }
        else if (MainData.gameoverType == MainData.GameOverType.Obesity)
        {
            target = gameOverObesity;
        }
        else if (gameOverBurn.gameObject.activeSelf)
        {
            target = gameOverBurn;
        }
        else if (gameOverSanction.gameObject.activeSelf)
        {
            target = gameOverSanction;
        }
        else if (gameOverVault.gameObject.activeSelf)
        {
            target = gameOverVault;
        }
        else if (gameOverObesity.gameObject.activeSelf)
        {
            target = gameOverObesity;
        }

        foreach (var i in FindObjectsOfType<EndingBase>())
        {
            i.gameObject.SetActive(false);
        }

        target.startAnimation(this);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (current != null)
            {
                StopCoroutine(current);
                showResult();
                current = null;
            }
            else
            {
                MainData.gameoverPreview = false;
                onBackButtonTap();
            }
        }
    }

    public void showResult()
    {
        if (MainData.gameoverPreview)
        {
            MainData.gameoverPreview = false;
			Application.UnloadLevel("gameover");
            if (MainData.gameoverPreviewFallback != null)
            {
                MainData.gameoverPreviewFallback();
            }
        }
        else
        {
            resultPanel.root.SetActive(true);
            if (TempData.current != null)
            {
                resultPanel.score.text = TempData.current.scoreRecord.ToString();
                resultPanel.timer.text = Mathf.RoundToInt(TempData.current.timeRecord) + "sec";
                resultPanel.solved.text = TempData.current.crisisFixedRecord.ToString();
                resultPanel.coin.text = TempData.current.coinRecord.ToString();
                resultPanel.extraCoin.text = string.Format(resultPanel.extraCoin.text, extraCoin.ToString(), Mathf.Floor(TempData.current.scoreRecord / 100.0f).ToString());
            }
        }
    }

    public void onMovieButtonTap()
    {
    }

    public void onBackButtonTap()
    {
        Application.LoadLevel("menu");
    }
}
