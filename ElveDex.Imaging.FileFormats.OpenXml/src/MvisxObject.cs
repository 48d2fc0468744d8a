/*
 * Common base for element and attribute wrappers; the internal constructor limits subclasses to
 * this assembly.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml {
	public class MvisxObject {
		internal MvisxObject() {
		}
	}
}
