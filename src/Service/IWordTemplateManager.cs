/*
 * Declares storage and lookup of Word templates by id, file name or owner class, plus turning a
 * template file and a data object into bytes.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using System.IO;

namespace CalsaVel.Service
{
    public interface IWordTemplateManager
    {
        WordTemplate GetWordTemplateById(long _wordTemplateId);

        void SaveWordTemplate(WordTemplate _wordTemplate);

        void DeleteWordTemplate(WordTemplate _wordTemplate);

        void DeleteWordTemplateById(long _wordTemplateId);

        IList GetAllTemplatesByOwnerClass(String _ownerClass);

        IList GetUnassignedWordTemplates();

        DataTable GetAllAvailableTemplatesByOwnerClassAndSearchTerm(String _ownerClass, String _searchTerm);

        /// <summary>
        /// Returns the template file parsed against _dataObject and _ownerClass as a byte array.
        /// </summary>
        byte[] GetParsedTemplateAsByteArray(FileInfo _fileInfo, object _dataObject, String _ownerClass);

        bool CheckTemplateExists(String _fileName);

        bool CheckTemplatePathExists();

        /// <summary>
        /// The file save takes a WordDocumentCache rather than a WordTemplate.
        /// </summary>
        void SaveWordTemplateFile(WordDocumentCache _doc);

        WordTemplate GetWordTemplateByFileName(string _fileName);

        bool CheckExecutingUserHasRequiredFileSystemRights();

        WordTemplate CreateWordTemplateDummy(string _filename);
    }
}
