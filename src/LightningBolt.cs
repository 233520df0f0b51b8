using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Draws a jagged bolt from a random point level with the origin down to boltHeight below it, and
/// counts each flash in the run and profile stats.
/// </summary>
public class LightningBolt : MonoBehaviour
{
    public CustomLineRenderer lineRenderer;
    public Transform lightningOrigin;
    public float boltHeight = 600.0f;
    public float sway = 300.0f;
    public float jaggedness = 0.003f;
    public int resolution = 20;
    public float boltThicknessStart = 20;
    public float boltThicknessEnd = 5;
    public Color boltColorStart = new Color( 1, 1, 1, 0 );
    public Color boltColorEnd = Color.white;
    public bool fadeWidthWithAlpha;
    public bool randomiseOnEnable = true;

    [NonSerialized]
    public List<Vector2> points;

    /* instantiate the lightning and set its position and number of vertexes */

    private void Awake()
    {
        lineRenderer = gameObject.GetComponent<CustomLineRenderer> ();
        lineRenderer.SetVertexCount(2);
        lineRenderer.SetPosition(0, Vector3.zero);
        lineRenderer.SetPosition(1, Vector3.zero);
    }

    private void OnEnable()
    {
        // generate lightning
        LightningFlash ();
    }

	/// <summary>
	/// Generates the lightning and bolt points
	/// </summary>
	[ExposeMethodInEditor( "Generate Lightning Flash" )]
	public void LightningFlash()
	{		
		// The bolt points are built in world space, so the object sits at the world origin for the
		// positions to line up.
		this.transform.position = Vector3.zero;

        // With randomising off, points must already be set, or the Count below fails.
        if( randomiseOnEnable )
        {
            // create lightning bolt
            points = CalculateBoltPoints(
                lightningOrigin.transform.position + Vector3.right * UnityEngine.Random.Range( -1000f, 1000f ),
                lightningOrigin.transform.position - Vector3.up * boltHeight
                );
        }

        // set amount of vertexes
        lineRenderer.SetVertexCount(points.Count);

        // With width fading on, UpdateAlpha sets per-vertex widths instead of one start-to-end
        // width.
        if( !fadeWidthWithAlpha )
        {
            // set width
            lineRenderer.SetWidth( boltThicknessStart, boltThicknessEnd );

            // set colors
            lineRenderer.SetColor( boltColorStart, boltColorEnd );
        }

        // give points to the lineRenderer
        UpdateAlpha( 0 );

        for (int i = 0; i < points.Count; i++)
        {
            // All points share the origin's depth, so the bolt lies flat in one plane.
            lineRenderer.SetPosition(i, new Vector3(points[i].x, points[i].y, lightningOrigin.transform.position.z));
        }

        //upate the stats
        ++Singleton<StatsManager>.Instance.currentRun.lightningStrikes;
        // A flash counts once per enable or editor call, whether or not randomising is on.
        ++Singleton<StatsManager>.Instance.statsProfile.lightningStrikes;
    }

    /// <summary>
    /// Calculates the positions of points that generates the bolt
    /// </summary>
    private List<Vector2> CalculateBoltPoints(Vector2 source, Vector2 dest)
    {
        List<Vector2> output = new List<Vector2>();
        List<float> boltPoints = new List<float>();

        // distance between bolt origin and destination
        Vector2 dir = (dest - source);

        // the normal to the dir vector
        Vector2 perpendicular = new Vector2(dir.y, -dir.x);
        // Unit length, so sway is measured in world units along the normal.
        perpendicular.Normalize();

        // magnitude of the dir vector
        float mag = dir.magnitude;
        boltPoints.Add( 0.0f );

        for ( int i = 0; i < resolution; i++ )
        {
            boltPoints.Add( UnityEngine.Random.Range( 0f,1.0f ) );
        }

        boltPoints.Sort();
        output.Add (source);

        float previous = 0.0f;

        for (int i = 1; i < boltPoints.Count; i++)
        {

            float pos = boltPoints[i];
            // Grows with the gap to the last fraction; e.g. mag 600, jaggedness 0.003 and gap 0.1
            // give 0.18.
            float off = mag * jaggedness * (pos - boltPoints[i-1]);

            // we make less vertical dips in the end
            float taper = pos > 0.95f ? 20 * (1 - pos) : 1f;

            // space between 2 horizontal points
            float point = UnityEngine.Random.Range( -sway, sway );

            // we make less horizontal shift in the end
            point -= ( point - previous) * (1 - off);
            point *= taper;

            Vector2 p = source + pos * dir + point * perpendicular;
            output.Add( p );
            previous = point;
        }

        output.Add(dest);
        return output;
    }

    public void UpdateAlpha( float alpha )
    {
        // Doubling reaches full alpha and full length at input 0.5.
        if( fadeWidthWithAlpha )
        {
            // clamps the value for faster fade in
            alpha = Mathf.Clamp01( alpha * 2 );

            UpdateLength( alpha );
        }

        // modify alpha
        lineRenderer.SetColor( boltColorStart * alpha, boltColorEnd * alpha );
    }

    public void UpdateLength( float length )
    {
        // Width steps evenly from start toward end over the points; e.g. 20 to 5 over 22 points
        // steps by about -0.68.
        float offset = ( boltThicknessEnd - boltThicknessStart ) / points.Count;
        for( int i = 0; i < points.Count; ++i )
        {
            // alpha * 2 because it increases the effect
            float thickness = boltThicknessStart * 2 * ( 1 - length );
            float width = boltThicknessStart + (offset * i) - thickness;
            
            // clamp thickness
            if( width < 0 )
            {
                width = 0;
            }

            lineRenderer.SetWidth( i, width );
        }
    }
}
