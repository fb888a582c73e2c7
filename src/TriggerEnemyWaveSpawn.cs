/*
 * On the first player entry, shows the wave HUD text, activates every listed wave spawner and
 * disables its own collider, so this happens once. Each spawner's defeat event hides the HUD text
 * and lowers a count of active waves; when the count reaches zero, the wave-cleared effect is
 * shown. Awake hands each spawner the scene's PlayerManager and subscribes to its defeat event.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class TriggerEnemyWaveSpawn : MonoBehaviour 
{
	public DisplayText m_hudWaveIncome;
	public ObjectiveCompletedEffect m_waveClearedEffect;
	public List<EnemyWaveSpawner> m_waveSpawnerList = new List<EnemyWaveSpawner>();

	/// <summary>
	/// Counts waves that have been activated and not yet defeated: three activations give 3, and
	/// the third defeat brings it back to 0.
	/// </summary>
	private int m_noofWavesDefeated = 0;

	private Collider m_collider;

	private void OnDestroy()
	{
        foreach (EnemyWaveSpawner wave in m_waveSpawnerList)
        {
            if (wave != null)
            {
                wave.m_onWaveDefeated -= HandleOnWaveDefeated;
            }
        }
	}

	private void Awake() 
	{
		m_collider = GetComponent<Collider>();
		if(m_collider == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Collider", name);
		}

		if(m_hudWaveIncome == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Hud Enemy Wave Income - Display Text script", name);
		}

        PlayerManager manager = FindObjectOfType<PlayerManager>();

		foreach(EnemyWaveSpawner wave in m_waveSpawnerList)
		{
			if(wave == null)
			{
				Debug.LogError(string.Format("{0} - Invalid Enemy Wave Spawner script. - {1}", GetType(), name));
				continue;
			}

            wave.SetPlayerManager(manager);

			wave.m_onWaveDefeated += HandleOnWaveDefeated;
		}
	}

	private void HandleOnWaveDefeated ()
	{
		m_noofWavesDefeated--;

        if (m_hudWaveIncome != null)
        {
            m_hudWaveIncome.HideText ();
        }

		if(m_noofWavesDefeated == 0 && m_waveClearedEffect != null)
		{
			m_waveClearedEffect.Show();
		}
	}

	private void OnTriggerEnter(Collider other) 
	{
		if(!other.collider.CompareTag(UtilsGame.m_playerTag))
		{
			return;
		}

        if (m_hudWaveIncome != null)
        {
            m_hudWaveIncome.ShowText ();
        }

		foreach(EnemyWaveSpawner wave in m_waveSpawnerList)
		{
			if(wave == null)
			{
				continue;
			}

			// Only non-null spawners add to the count, which matches the spawners that were
			// subscribed in Awake.
			wave.ActivateWave();

			m_noofWavesDefeated++;
		}

		if(m_collider != null)
		{
			m_collider.enabled = false;
		}
	}
}
