/*
 * Turns a drag over this object into a recognized gesture. Drag listeners registered in Start
 * append world points and redraw the LineRenderer. On release, HashGesture reduces the path to a
 * string of direction-sector digits, Levenshtein scores it against each template, and MatchGesture
 * maps the cheapest template under the cost limit to a GestureEnum for the GameController. The
 * line and point list are cleared after every stroke, whether or not anything matched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(EventTrigger))]
public class Brush : MonoBehaviour
{
    public GameController m_GameController;

    private LineRenderer m_LineRenderer;
    /// <summary>
    /// Angular width of one direction sector: 2π / 8 = π/4.
    /// </summary>
    private double m_dSectorRads;
    private List<KeyValuePair<string, string>> m_GestureList = new List<KeyValuePair<string, string>>();
    private List<Vector3> m_aLinePoints = new List<Vector3>();

    private const int GESTURE_SECTORS = 8;
    /// <summary>
    /// A best score must be below this to count as a gesture.
    /// </summary>
    private const int MAX_LEVEN_COST = 5;
    private const double MIN_DISTANCE = 1.0;

    // Dir Constants
    private const string RIGHT_SWIPE = "7";
    private const string LEFT_SWIPE = "3";
    private const string UP_SWIPE = "1";
    private const string DOWN_SWIPE = "5";
    private const string WEDGE_SLASH = "06";
    private const string WEDGE_SLASH_REVERSE = "24";
    private const string LESS_THAN_SLASH = "46";
    private const string LESS_THAN_SLASH_REVERSE = "20";
    private const string GREATER_THAN_SLASH = "64";
    private const string GREATER_THAN_SLASH_REVERSE = "02";
    private const string U_SLASH = "571";
    private const string U_SLASH_REVERSE = "531";
    private const string Z_SLASH = "747";
    private const string Z_SLASH_REVERSE = "303";

    // Use this for initialization
    void Start()
    {
        m_LineRenderer = GetComponent<LineRenderer>();
        m_LineRenderer.startWidth = 0.5f;
        m_LineRenderer.endWidth = 0.1f;
        m_LineRenderer.positionCount = 0;

        m_dSectorRads = 2 * Mathf.PI / GESTURE_SECTORS;

        // Create gesture list
        m_GestureList.Add(new KeyValuePair<string, string>("RIGHT_SWIPE", RIGHT_SWIPE));
        m_GestureList.Add(new KeyValuePair<string, string>("LEFT_SWIPE", LEFT_SWIPE));
        m_GestureList.Add(new KeyValuePair<string, string>("UP_SWIPE", UP_SWIPE));
        m_GestureList.Add(new KeyValuePair<string, string>("DOWN_SWIPE", DOWN_SWIPE));
        m_GestureList.Add(new KeyValuePair<string, string>("WEDGE_SLASH", WEDGE_SLASH));
        m_GestureList.Add(new KeyValuePair<string, string>("WEDGE_SLASH_REVERSE", WEDGE_SLASH_REVERSE));
        m_GestureList.Add(new KeyValuePair<string, string>("LESS_THAN_SLASH", LESS_THAN_SLASH));
        m_GestureList.Add(new KeyValuePair<string, string>("LESS_THAN_SLASH_REVERSE", LESS_THAN_SLASH_REVERSE));
        m_GestureList.Add(new KeyValuePair<string, string>("GREATER_THAN_SLASH", GREATER_THAN_SLASH));
        m_GestureList.Add(new KeyValuePair<string, string>("GREATER_THAN_SLASH_REVERSE", GREATER_THAN_SLASH_REVERSE));
        m_GestureList.Add(new KeyValuePair<string, string>("U_SLASH", U_SLASH));
        m_GestureList.Add(new KeyValuePair<string, string>("U_SLASH_REVERSE", U_SLASH_REVERSE));
        m_GestureList.Add(new KeyValuePair<string, string>("Z_SLASH", Z_SLASH));
        m_GestureList.Add(new KeyValuePair<string, string>("Z_SLASH_REVERSE", Z_SLASH_REVERSE));

        // Add event trigger handlers
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry beginDragEntry = new EventTrigger.Entry();
        beginDragEntry.eventID = EventTriggerType.BeginDrag;
        beginDragEntry.callback.AddListener((data) => { OnBeginDrag((PointerEventData)data); });
        trigger.triggers.Add(beginDragEntry);

        EventTrigger.Entry dragEntry = new EventTrigger.Entry();
        dragEntry.eventID = EventTriggerType.Drag;
        dragEntry.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
        trigger.triggers.Add(dragEntry);

        EventTrigger.Entry endDragEntry = new EventTrigger.Entry();
        endDragEntry.eventID = EventTriggerType.EndDrag;
        endDragEntry.callback.AddListener((data) => { OnEndDrag((PointerEventData)data); });
        trigger.triggers.Add(endDragEntry);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        // Forcing z gives every point one depth.
        pos.z = -1.0f;
        m_aLinePoints.Add(pos);
        UpdateLine();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        pos.z = -1.0f;
        m_aLinePoints.Add(pos);
        UpdateLine();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // HashGesture reads aPath[0], so this relies on OnBeginDrag having added at least one
        // point.
        string gestureHash = HashGesture(m_aLinePoints);
        GestureEnum eGesture = MatchGesture(gestureHash);
        if (eGesture != GestureEnum.UNKNOWN)
        {
            m_GameController.OnGestureEvent(eGesture);
        }
        m_LineRenderer.positionCount = 0;
        m_aLinePoints.Clear();
    }

    public void UpdateLine()
    {
        m_LineRenderer.positionCount = m_aLinePoints.Count;
        m_LineRenderer.SetPositions(m_aLinePoints.ToArray());
    }

    public string HashGesture(List<Vector3> aPath)
    {
        string sHash = string.Empty;
        // ptPrev advances only on accepted points, so small moves add up until they are 0.5 units
        // from the last accepted point.
        Vector3 ptPrev = aPath[0];
        int nPrevGesture = -1;

        for (int i = 1; i < aPath.Count; i++)
        {
            // Use minimum threshold to make filtering more resilient
            if (Vector3.Distance(ptPrev, aPath[i]) < MIN_DISTANCE / 2.0)
            {
                continue;
            }

            Vector2 dirVect = new Vector2(aPath[i].x - ptPrev.x, aPath[i].y - ptPrev.y);
            // Subtracting half a sector centers each sector on its direction. Straight up gives
            // π/2 - π/8 = 3π/8, which falls in sector 1. Straight right gives -π/8, which wraps to
            // 15π/8 and falls in sector 7.
            double angle = Mathf.Atan2(dirVect.y, dirVect.x) - m_dSectorRads / 2.0;
            if (angle < 0)
            {
                angle += 2 * Mathf.PI;
            }
            int nGestureIndex = (int)(angle / m_dSectorRads);
            // Repeated sectors collapse, so right, right, up hashes to "71".
            if (nGestureIndex != nPrevGesture)
            {
                nPrevGesture = nGestureIndex;
                sHash += nGestureIndex.ToString();
            }
            ptPrev = aPath[i];
        }
        // Empty when there is one point or no movement passes the threshold.
        return sHash;
    }

    public int SectorDiff(int a, int b)
    {
        // Circular distance from 0 to 4: sectors 7 and 0 give 7, which becomes 8 - 7 = 1.
        int dist = Mathf.Abs(a - b);
        if (dist > 4)
        {
            dist = (GESTURE_SECTORS - dist);
        }
        return dist;
    }

    /// <summary>
    /// A weighted alignment of template a against drawn hash b, where each pairing costs the sector
    /// distance. Advancing through the template alone costs 2 extra, while advancing through the
    /// drawing alone is not surcharged. Example: template "7" against "70" scores 0 then 0 +
    /// SectorDiff(7,0) = 1, so the right swipe is accepted.
    /// </summary>
    public int Levenshtein(string a, string b)
    {
        if (string.IsNullOrEmpty(a))
        {
            // An empty string has no first sector to align, so it costs the border value unless
            // its partner is empty too.
            return string.IsNullOrEmpty(b) ? 0 : 100000;
        }
        if (string.IsNullOrEmpty(b))
        {
            return 100000;
        }

        int[,] sector_cost;
        int[,] cost;
        int cost_to_go;
        int cost_from_left;
        int cost_from_above;
        int total_cost;
        {
            sector_cost = new int[a.Length + 1, b.Length + 1];
            for (int y = 1; y <= a.Length; y++)
            {
                for (int x = 1; x <= b.Length; x++)
                {
                    sector_cost[y, x] =
                      SectorDiff(
                          (int)char.GetNumericValue(a[y - 1]),
                          (int)char.GetNumericValue(b[x - 1]));
                }
            }
            cost = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= cost.GetUpperBound(0); i++)
            {
                // The 100000 border leaves cost[0,0] as the only cheap start, so both strings must
                // begin by pairing their first sectors.
                cost[i, 0] = 100000;
            }
            for (int j = 0; j <= cost.GetUpperBound(1); j++)
            {
                cost[0, j] = 100000;
            }
            cost[0, 0] = 0;
            for (int i = 1; i <= cost.GetUpperBound(0); i++)
            {
                for (int j = 1; j <= cost.GetUpperBound(1); j++)
                {
                    cost_to_go = sector_cost[i, j];
                    cost_from_left = cost[i - 1, j] + cost_to_go + 2;
                    cost_from_above = cost[i, j - 1] + cost_to_go;
                    total_cost = cost[i - 1, j - 1] + cost_to_go;
                    cost[i, j] = Mathf.Min(
                      Mathf.Min(cost_from_left, cost_from_above),
                      total_cost);
                }
            }
        }

        return cost[cost.GetUpperBound(0), cost.GetUpperBound(1)];
    }

    public GestureEnum MatchGesture(string sGestureHash)
    {
        KeyValuePair<string, string> match = new KeyValuePair<string, string>();
        // Starts above any reachable cost. The strict comparison keeps the earlier template on a
        // tie.
        int nMaxDiff = 200000;
        foreach (KeyValuePair<string, string> entry in m_GestureList)
        {
            int lev = Levenshtein(entry.Value, sGestureHash);
            if (lev < nMaxDiff)
            {
                nMaxDiff = lev;
                match = entry;
            }
        }

        // No match found
        if (nMaxDiff >= MAX_LEVEN_COST)
        {
            return GestureEnum.UNKNOWN;
        }

        // The forward and reversed templates map to the same gesture.
        if (string.Equals(match.Value, RIGHT_SWIPE) || string.Equals(match.Value, LEFT_SWIPE))
        {
            return GestureEnum.HORIZONTAL;
        }
        else if (string.Equals(match.Value, UP_SWIPE) || string.Equals(match.Value, DOWN_SWIPE))
        {
            return GestureEnum.VERTICAL;
        }
        else if (string.Equals(match.Value, WEDGE_SLASH) || string.Equals(match.Value, WEDGE_SLASH_REVERSE))
        {
            return GestureEnum.WEDGE;
        }
        else if (string.Equals(match.Value, LESS_THAN_SLASH) || string.Equals(match.Value, LESS_THAN_SLASH_REVERSE))
        {
            return GestureEnum.LESS_THAN;
        }
        else if (string.Equals(match.Value, GREATER_THAN_SLASH) || string.Equals(match.Value, GREATER_THAN_SLASH_REVERSE))
        {
            return GestureEnum.GREATER_THAN;
        }
        else if (string.Equals(match.Value, U_SLASH) || string.Equals(match.Value, U_SLASH_REVERSE))
        {
            return GestureEnum.U;
        }
        else if (string.Equals(match.Value, Z_SLASH) || string.Equals(match.Value, Z_SLASH_REVERSE))
        {
            return GestureEnum.Z;
        }

        return GestureEnum.UNKNOWN;
    }
}
