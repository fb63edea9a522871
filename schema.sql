-- SketchPad's database in MariaDB's SQL: SQL Server's dbo.[Shape] is table Shape of database dbo.
CREATE DATABASE IF NOT EXISTS dbo;
USE dbo;

-- One table for every shape; Tag tells a line ('L') from a circle ('C').
-- A and B are a line's ends, or a circle's center and a point on its circumference.
CREATE TABLE IF NOT EXISTS Shape (
	ID INT AUTO_INCREMENT PRIMARY KEY,
	Description VARCHAR(4000) NULL,
	Tag CHAR(1) NOT NULL,
	Ax INT NOT NULL,
	Ay INT NOT NULL,
	Bx INT NOT NULL,
	`By` INT NOT NULL
);

DROP PROCEDURE IF EXISTS sprocComputeCircleArea;
DELIMITER //
-- pi r squared, r being the distance from A to B of the circle with that ID.
CREATE PROCEDURE sprocComputeCircleArea(IN circleID INT, OUT area DOUBLE)
BEGIN
	SELECT PI() * (POW(Bx - Ax, 2) + POW(`By` - Ay, 2)) INTO area FROM Shape WHERE ID = circleID;
END //
DELIMITER ;

CREATE USER IF NOT EXISTS 'sketchpad'@'localhost' IDENTIFIED BY 'sketchpad';
GRANT ALL ON dbo.* TO 'sketchpad'@'localhost';
