-- Prepares what the SAF-T generation of the accounting service reads: the financial years of the
-- active companies, by company key. Runs once before the years are exported; batches end at the
-- lines that hold GO alone.
CREATE OR REPLACE VIEW SAFTFinancialYears AS
SELECT c.NaturalKey AS CompanyKey, y.Year AS Year
FROM FinancialCore.FinancialYears y
JOIN CorePatterns.Companies c ON c.Id = y.CompanyId
WHERE c.IsDeleted = FALSE
GO
