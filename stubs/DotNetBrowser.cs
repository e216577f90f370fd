// TEMPORARY skeleton, replaced by the ExamWindow work.
namespace DotNetBrowser
{
}
