/*
 * Hands out stand indexes in cycles. Each cycle is a random number of easy picks followed by a
 * random number of hard picks. A new cycle is rolled only when both counters have run out.
 */
using UnityEngine;

public class DifficultyManager
{
    int m_EasyStands;
    int m_HardStands;
    /// <summary>
    /// Random.Range(int, int) excludes its max, so each range covers start through start+length-1.
    /// Easy indexes are 2 to 4, and a cycle has 3 or 4 easy stands.
    /// </summary>
    RangeInt m_EasyStandIndexesRange = new RangeInt(2, 3);
    RangeInt m_EasyStandsRange = new RangeInt(3, 2);

    RangeInt m_HardStandIndexesRange = new RangeInt(1, 2);
    /// <summary>
    /// Hard indexes are 1 or 2, and a cycle has 1 or 2 hard stands.
    /// </summary>
    RangeInt m_HardStandsRange = new RangeInt(1, 2);

    public int GetCurrentStandIndex()
    {
        int currentStandIndex = 0;

        // Both counters must be zero before a refill, so every cycle serves all its easy stands
        // before any hard one.
        if (m_EasyStands <= 0 && m_HardStands <= 0)
        {
            m_EasyStands = Random.Range(m_EasyStandsRange.start, m_EasyStandsRange.start + m_EasyStandsRange.length);
            m_HardStands = Random.Range(m_HardStandsRange.start, m_HardStandsRange.start + m_HardStandsRange.length);
        }

        if (m_EasyStands > 0)
        {
            currentStandIndex = Random.Range(m_EasyStandIndexesRange.start, m_EasyStandIndexesRange.start + m_EasyStandIndexesRange.length);
            m_EasyStands --;
        }
        else
        {
            currentStandIndex = Random.Range(m_HardStandIndexesRange.start, m_HardStandIndexesRange.start + m_HardStandIndexesRange.length);
            m_HardStands --;
        }

        Debug.Log("Easy Stand Count: " + m_EasyStands);
        Debug.Log("Hard Stand Count: " + m_HardStands);
        Debug.Log("Current Index: " + currentStandIndex);

        return currentStandIndex;
    }
}
