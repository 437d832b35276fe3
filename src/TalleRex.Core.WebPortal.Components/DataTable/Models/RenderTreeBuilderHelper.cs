/*
 * Turns the frames a RenderTreeBuilder recorded into either a component type name or an HTML
 * string. ConvertToString checks the frame array first; only when it holds no component frame does
 * BuildFragment walk it once, left to right, with a position shared by ref so each recursive call
 * for an element's children leaves its caller just past that element.
 */
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Contains methods for parsing of the content rendered with the <see cref="RenderTreeBuilder"/>
/// </summary>
public static class RenderTreeBuilderHelper
{
    /// <summary>
    /// Get content information from the <paramref name="builder"/>
    /// </summary>
    /// <param name="builder"></param>
    /// <returns>Rendering result information</returns>
    public static RenderResult ConvertToString(this RenderTreeBuilder builder)
    {
        var tree = builder.GetFrames().Array;
        // One component frame anywhere wins over all surrounding markup; only the first one's type
        // is returned.
        if (tree.Any(f => f.FrameType == RenderTreeFrameType.Component))
        {
            var frameComponent = tree.FirstOrDefault(f => f.FrameType == RenderTreeFrameType.Component);
            return new RenderResult
            {
                Content = frameComponent.ComponentType.AssemblyQualifiedName,
                ContentType = RenderContentType.Component
            };
        }

        int start = 0;
        // The range covers the whole array, both ends inclusive.
        var stringBuilder = BuildFragment(tree, ref start, tree.Length - 1, new StringBuilder());

        return new RenderResult
        {
            Content = stringBuilder.ToString(),
            ContentType = RenderContentType.Html
        };
    }

    /// <summary>
    /// Recursive buildre of the render tree
    /// </summary>
    /// <param name="fragmentFrames"></param>
    /// <param name="nextPos"></param>
    /// <param name="endPos"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static StringBuilder BuildFragment(RenderTreeFrame[] fragmentFrames, ref int nextPos, int endPos,
        StringBuilder result)
    {
        while (nextPos <= endPos)
        {
            var frame = fragmentFrames[nextPos];
            switch (frame.FrameType)
            {
                case RenderTreeFrameType.Element:
                    {
                        var elementFrame = frame;
                        result.Append($"<{elementFrame.ElementName}");
                        int frameAttributesCount = 0;
                        // Attribute frames directly follow their element frame; they are counted
                        // to derive the children's range below.
                        if (++nextPos <= endPos)
                        {
                            frame = fragmentFrames[nextPos];
                            while (frame.FrameType == RenderTreeFrameType.Attribute)
                            {
                                frameAttributesCount++;
                                // Values are wrapped in single quotes and HTML-encoded, so a value
                                // containing a quote cannot end the attribute early.
                                result.Append($" {frame.AttributeName}='{WebUtility.HtmlEncode(frame.AttributeValue?.ToString())}'");
                                if (++nextPos > endPos)
                                {
                                    break;
                                }
                                frame = fragmentFrames[nextPos];
                            }
                        }
                        result.Append(">");
                        // The subtree length counts the element, its attributes and its children,
                        // so the last child sits at element index + length - 1; e.g. a div at 0
                        // with length 4 and one attribute leaves nextPos 2 and end 2 + 4 - 2 - 1 =
                        // 3.
                        result = BuildFragment(fragmentFrames, ref nextPos, nextPos + elementFrame.ElementSubtreeLength - 2 - frameAttributesCount, result);
                        // Every element gets an explicit closing tag, void ones such as br
                        // included.
                        result.Append($"</{elementFrame.ElementName}>");
                    }
                    break;
                case RenderTreeFrameType.Text:
                    result.Append(WebUtility.HtmlEncode(frame.TextContent));
                    ++nextPos;
                    break;
                case RenderTreeFrameType.Markup:
                    // Markup frames are already HTML and are appended without encoding.
                    result.Append(frame.MarkupContent);
                    ++nextPos;
                    break;
                case RenderTreeFrameType.Component:
                    // A component frame and its whole subtree are skipped without output.
                    nextPos += frame.ComponentSubtreeLength;
                    break;
                default:
                    // Other frames, such as regions, add nothing themselves; a region's children
                    // follow and are still written.
                    ++nextPos;
                    break;
            }
        }

        return result;
    }
}
