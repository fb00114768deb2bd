/*
 * Records clickable link ranges in a UI Text, works out their on-screen rectangles each time the
 * text mesh is rebuilt, and opens the matching URL when the player taps inside one. A caller first
 * clears the list with ResetHrefs and adds character ranges with AddHref. Unity then calls
 * ModifyMesh on the next rebuild, which turns each range into one rectangle per wrapped line.
 * OnPointerClick reads only those stored rectangles, so a link added after the last rebuild cannot
 * be clicked until the mesh is rebuilt again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PolicyPopup
{
    [RequireComponent(typeof(Text))]
    public class HypertextContainer : BaseMeshEffect, IPointerClickHandler
    {
        private List<HrefInfo> m_HrefInfos = new List<HrefInfo>();

        
        public void ResetHrefs()
        {
            m_HrefInfos.Clear();
        }

        /// <summary>
        /// Converts character indices to vertex indices, because UI Text emits four vertices per
        /// character quad. For characters 10 to 14 the range is vertices 40 to 59, and the loop in
        /// ModifyMesh stops before the end index.
        /// </summary>
        public void AddHref(int startIndex, int endIndex, string link)
        {
            var href = new HrefInfo
            {
                startVertexIndex = startIndex * 4,
                endVertexIndex = endIndex * 4 + 3,
                link = link
            };

            m_HrefInfos.Add(href);
        }
        
        public override void ModifyMesh(VertexHelper helper)
        {
            UIVertex vert = new UIVertex();

            // Iterate through all the links
            foreach (var href in m_HrefInfos)
            {
                // Boxes are rebuilt from scratch on every mesh rebuild, so rectangles from an
                // earlier layout never remain.
                href.boxes.Clear();
                // A link whose first vertex lies past the mesh, for example because the text was
                // cut off, gets no boxes and cannot be clicked.
                if (href.startVertexIndex >= helper.currentVertCount)
                {
                    continue;
                }
                
                helper.PopulateUIVertex(ref vert, href.startVertexIndex);
                Vector3 pos = vert.position;
                Bounds bounds = new Bounds(pos, Vector3.zero);
                
                // Iterate through all the vertices attached to this link
                for (int i = href.startVertexIndex, m = href.endVertexIndex; i < m; i++)
                {
                    if (i >= helper.currentVertCount)
                    {
                        break;
                    }

                    // Read the vertex from the BaseMeshEffect helper
                    helper.PopulateUIVertex(ref vert, i);
                    pos = vert.position;
                    // A vertex to the left of the current box's start means the text wrapped to a
                    // new line. The box built so far is closed and a new one starts at this
                    // vertex.
                    if (pos.x < bounds.min.x)
                    {
                        // It's a new line, save the previous bounding box
                        href.boxes.Add(new Rect(bounds.min, bounds.size));
                        bounds = new Bounds(pos, Vector3.zero);
                        continue;
                    }
                    // Update the bounding box
                    bounds.Encapsulate(pos);
                }
                
                // Stores the last open box, so a link on one line yields exactly one rectangle.
                href.boxes.Add(new Rect(bounds.min, bounds.size));
            }
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            Vector2 lp;
            // Converts the tap into the text's local space, the same space as the mesh vertex
            // positions the boxes were built from.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform,
                eventData.position, eventData.pressEventCamera, out lp);

            foreach (var href in m_HrefInfos)
            {
                var boxes = href.boxes;
                for (var i = 0; i < boxes.Count; ++i)
                {
                    // The first link whose box contains the point wins, and the method returns, so
                    // one tap opens at most one URL.
                    if (boxes[i].Contains(lp))
                    {
                        InvokeHref(href.link);
                        return;
                    }
                }
            }
        }
        
        private void InvokeHref(string name)
        {
            Application.OpenURL(name);
        }
        
        private class HrefInfo
        {
            public int startVertexIndex;
            public int endVertexIndex;
            public string link;
            public readonly List<Rect> boxes = new List<Rect>();
        }
    }
}
